// Stands in for the engine's source generator: for each [Signal] delegate XEventHandler of a partial
// class it writes the event X, connected by the name "X", and SignalName.X.
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

[Generator]
public class SignalGenerator : IIncrementalGenerator
{
	public void Initialize(IncrementalGeneratorInitializationContext context)
	{
		var classes = context.SyntaxProvider.CreateSyntaxProvider(
			(node, _) => node is ClassDeclarationSyntax type && Signals(type).Any(),
			(syntax, _) => (ClassDeclarationSyntax)syntax.Node);
		context.RegisterSourceOutput(classes, (output, type) =>
		{
			var signals = Signals(type).ToList();
			var events = string.Concat(signals.Select(name =>
				$"\tpublic event {name}EventHandler {name} {{ add => Connect(\"{name}\", value); remove => Disconnect(\"{name}\", value); }}\n"));
			var names = string.Concat(signals.Select(name => $"\t\tpublic const string {name} = \"{name}\";\n"));
			output.AddSource(type.Identifier.Text + ".Signals.g.cs",
				$"partial class {type.Identifier.Text}\n{{\n{events}\tpublic class SignalName\n\t{{\n{names}\t}}\n}}\n");
		});
	}

	static System.Collections.Generic.IEnumerable<string> Signals(ClassDeclarationSyntax type) =>
		type.Members.OfType<DelegateDeclarationSyntax>()
			.Where(signal => signal.AttributeLists.SelectMany(list => list.Attributes).Any(attribute => attribute.Name.ToString() == "Signal"))
			.Select(signal => signal.Identifier.Text.Substring(0, signal.Identifier.Text.Length - "EventHandler".Length));
}
