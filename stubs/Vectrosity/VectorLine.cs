// Stand-in for Vectrosity's VectorLine: a line keeps its GameObject; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete, Points }
	public enum Joins { Fill, Weld, None }

	public class VectorLine
	{
		public bool continuousTexture;
		public GameObject vectorObject;

		/// <summary>
		/// Only the name is used, for the GameObject. Unlike in Vectrosity, the points, colour,
		/// material, width and line settings are ignored.
		/// </summary>
		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
		{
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
