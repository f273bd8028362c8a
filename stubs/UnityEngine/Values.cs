// Stand-in for Unity's value types and small static helpers: Vector3, Color, LayerMask, Random.
using System;

namespace UnityEngine {
public struct Vector3 {
	public float x;
	public float y;
	public float z;

	public Vector3 (float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 zero {
		get {return new Vector3(0, 0, 0);}
	}

	public static Vector3 one {
		get {return new Vector3(1, 1, 1);}
	}

	public static Vector3 operator + (Vector3 a, Vector3 b) {
		return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3 operator - (Vector3 a, Vector3 b) {
		return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static Vector3 operator * (Vector3 a, float d) {
		return new Vector3(a.x * d, a.y * d, a.z * d);
	}
}

public struct Color {
	public float r;
	public float g;
	public float b;
	public float a;

	public Color (float r, float g, float b, float a) {
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}
}

public struct LayerMask {
	private static readonly string[] s_BuiltinLayers = {"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI"};

	/// <summary>
	/// Only Unity's built-in layer names are known here: a layer named in the project's settings
	/// gives -1, where Unity gives its number.
	/// </summary>
	public static int NameToLayer (string layerName) {
		return Array.IndexOf(s_BuiltinLayers, layerName);
	}
}

public static class Random {
	private static System.Random s_Random = new System.Random();

	/// <summary>
	/// From min up to, not including, max.
	/// </summary>
	public static int Range (int min, int max) {
		return s_Random.Next(min, max);
	}
}
}
