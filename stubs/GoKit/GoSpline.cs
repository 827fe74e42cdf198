// Working replacement for GoKit's GoSpline and GoDummyPath: a path through points (straight lines, a quadratic or cubic
// Bezier for 3 or 4 points, else Catmull-Rom whose first and last points only steer), walked at constant speed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	const int SamplesPerSection = 32;
	readonly List<Vector3> _nodes;
	readonly bool _useStraightLines;
	Vector3[] _samples;
	float[] _distances;

	public GoSpline(List<Vector3> nodes, bool useStraightLines = false)
	{
		_nodes = new List<Vector3>(nodes ?? new List<Vector3>());
		_useStraightLines = useStraightLines;
	}

	public GoSpline(Vector3[] nodes, bool useStraightLines = false) : this(new List<Vector3>(nodes ?? new Vector3[0]), useStraightLines) { }

	// Samples the curve and measures it, so getPointOnPath moves at even speed.
	public void buildPath()
	{
		if (_samples != null) return;
		var points = new List<Vector3>();
		int n = _nodes.Count;
		if (n == 0) points.Add(Vector3.zero);
		else if (n == 1 || n == 2 || _useStraightLines) points.AddRange(_nodes);
		else if (n == 3)
			for (int i = 0; i <= SamplesPerSection * 2; i++) points.Add(quadratic(i / (SamplesPerSection * 2f)));
		else if (n == 4)
			for (int i = 0; i <= SamplesPerSection * 3; i++) points.Add(cubic(i / (SamplesPerSection * 3f)));
		else
		{
			for (int s = 1; s < n - 2; s++)
				for (int i = s == 1 ? 0 : 1; i <= SamplesPerSection; i++) points.Add(catmullRom(s, i / (float)SamplesPerSection));
		}
		_samples = points.ToArray();
		_distances = new float[_samples.Length];
		for (int i = 1; i < _samples.Length; i++) _distances[i] = _distances[i - 1] + Vector3.Distance(_samples[i - 1], _samples[i]);
	}

	public Vector3 getPointOnPath(float t)
	{
		buildPath();
		if (_samples.Length == 1) return _samples[0];
		float total = _distances[_distances.Length - 1];
		if (total <= 0f) return _samples[0];
		float d = Mathf.Clamp01(t) * total;
		int lo = 0, hi = _distances.Length - 1;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (_distances[mid] <= d) lo = mid; else hi = mid;
		}
		float span = _distances[hi] - _distances[lo];
		return Vector3.Lerp(_samples[lo], _samples[hi], span <= 0f ? 0f : (d - _distances[lo]) / span);
	}

	Vector3 quadratic(float t)
	{
		float u = 1f - t;
		return u * u * _nodes[0] + 2f * u * t * _nodes[1] + t * t * _nodes[2];
	}

	Vector3 cubic(float t)
	{
		float u = 1f - t;
		return u * u * u * _nodes[0] + 3f * u * u * t * _nodes[1] + 3f * u * t * t * _nodes[2] + t * t * t * _nodes[3];
	}

	// Section s runs from node s to node s+1, steered by nodes s-1 and s+2.
	Vector3 catmullRom(int s, float t)
	{
		Vector3 p0 = _nodes[s - 1], p1 = _nodes[s], p2 = _nodes[s + 1], p3 = _nodes[s + 2];
		float t2 = t * t, t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}
}

// The path points set on a GameObject in the scene; a list that also reads as an array.
public class GoDummyPath : MonoBehaviour
{
	public class NodeList : List<Vector3>
	{
		public NodeList() { }
		public NodeList(IEnumerable<Vector3> nodes) : base(nodes) { }
		public static implicit operator Vector3[](NodeList list) { return list?.ToArray(); }
	}

	public NodeList nodes = new NodeList();

	// A copied object gets its own points (the engine's copy shares the list).
	void Awake() { nodes = nodes == null ? new NodeList() : new NodeList(nodes); }
}
