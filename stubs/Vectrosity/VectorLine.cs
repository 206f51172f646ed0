// Stand-in for Vectrosity: VectorLine, LineType, Joins. Plain line data on a GameObject; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity {
	public enum LineType { Continuous, Discrete }

	public enum Joins { Fill, Weld, None }

	public class VectorLine {
		public string name;
		public Vector3[] points3;
		public Color color;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public bool continuousTexture { get; set; }
		public GameObject vectorObject { get; private set; }

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins) {
			this.name = name;
			points3 = points;
			this.color = color;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
			vectorObject = new GameObject(name);
		}

		// No rendering: the line's points are its drawing.
		public void Draw3D() {
		}

		public static void Destroy(List<VectorLine> lines) {
			foreach (VectorLine line in lines) {
				if (line != null && line.vectorObject != null) {
					Object.Destroy(line.vectorObject);
				}
			}
		}
	}
}
