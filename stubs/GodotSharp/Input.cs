// Stands in for the engine: input actions, the math types and the string helpers that the scripts use.
using System;
using System.Collections.Generic;

namespace Godot;

public static class Input
{
	internal static ulong frame;
	static readonly HashSet<string> pressed = new();
	static readonly Dictionary<string, ulong> released = new();

	public static void ActionPress(string action) => pressed.Add(action);

	public static void ActionRelease(string action)
	{
		if (pressed.Remove(action))
			released[action] = frame + 1;
	}

	public static bool IsActionPressed(string action) => pressed.Contains(action);
	public static bool IsActionJustReleased(string action) => released.GetValueOrDefault(action) == frame;

	/// <summary>
	/// The deadzone is ignored and each action counts as 0 or 1, whereas Godot applies the actions'
	/// deadzones and analog strengths.
	/// </summary>
	public static Vector2 GetVector(string negativeX, string positiveX, string negativeY, string positiveY, float deadzone = -1)
	{
		var vector = new Vector2(Strength(positiveX) - Strength(negativeX), Strength(positiveY) - Strength(negativeY));
		return vector.Length() > 1 ? vector.Normalized() : vector;
	}

	static float Strength(string action) => pressed.Contains(action) ? 1 : 0;
}

public record struct Vector2(float X, float Y)
{
	public static readonly Vector2 Zero = new(0, 0);
	public static readonly Vector2 Up = new(0, -1);

	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.X + b.X, a.Y + b.Y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.X - b.X, a.Y - b.Y);
	public static Vector2 operator -(Vector2 a) => new(-a.X, -a.Y);
	public static Vector2 operator *(Vector2 a, float b) => new(a.X * b, a.Y * b);

	public float Length() => MathF.Sqrt(X * X + Y * Y);
	public Vector2 Normalized() => Length() == 0 ? Zero : this * (1 / Length());
	public float DistanceTo(Vector2 to) => (to - this).Length();
	public float AngleTo(Vector2 to) => MathF.Atan2(X * to.Y - Y * to.X, X * to.X + Y * to.Y);
	public Vector2 Rotated(float angle) => new(X * MathF.Cos(angle) - Y * MathF.Sin(angle), X * MathF.Sin(angle) + Y * MathF.Cos(angle));
	/// <summary>
	/// Rounds to one decimal, which Godot's Vector2 does not.
	/// </summary>
	public override string ToString() => $"({X:0.#}, {Y:0.#})";
}

public static class Mathf
{
	public static float MoveToward(float from, float to, float delta) => Math.Abs(to - from) <= delta ? to : from + Math.Sign(to - from) * delta;
	public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	public static float Floor(float value) => MathF.Floor(value);
}

public static class StringExtensions
{
	public static string TrimSuffix(this string text, string suffix) => text.EndsWith(suffix) ? text[..^suffix.Length] : text;
	public static string GetExtension(this string path) => path.Contains('.') ? path[(path.LastIndexOf('.') + 1)..] : "";
}
