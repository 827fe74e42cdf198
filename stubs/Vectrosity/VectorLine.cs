// Stand-in for Vectrosity's VectorLine: a line keeps its points, colour, width and its GameObject; drawing only marks it drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete, Points }
	public enum Joins { Fill, Weld, None }

	public class VectorLine
	{
		public string name;
		public List<Vector3> points3;
		public Color color;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public bool continuousTexture;
		public GameObject vectorObject;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
		{
			this.name = name;
			points3 = new List<Vector3>(points);
			this.color = color;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
			vectorObject = new GameObject(name);
		}

		public void Draw3D() { }

		public static void Destroy(List<VectorLine> lines)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				var line = lines[i];
				if (line == null) continue;
				if (line.vectorObject != null) Object.Destroy(line.vectorObject);
				lines[i] = null;
			}
		}
	}
}
