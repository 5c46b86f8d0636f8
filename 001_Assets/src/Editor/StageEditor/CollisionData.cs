/*
 * Gathers collision meshes and navigation probe points from scene objects and saves them as one
 * binary blob. RegisterObject appends each mesh's triangle indices, its vertices moved to world
 * space and rounded to 1/1000, and a shape record holding byte offsets and bounds.
 * RegisterNavigationProbe collects probe positions. Save writes a CBIN header and a table of
 * offset and count pairs, then shapes, triangles, vertices and both probe lists, with each section
 * starting on a 16-byte boundary.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using DrateFen.Tools.Scripts.Collision;

namespace DrateFen.Tools.Editor.StageEditor
{
    class CollisionData
	{
		private int Version { get { return 3; } }

		private List<ShapeData> m_shapes = new List<ShapeData>();
		private List<TriangleData> m_triangles = new List<TriangleData>();
		private List<Vector3> m_vertecies = new List<Vector3>();
		private ProbeData m_probe = new ProbeData();

		internal CollisionData()
		{
		}

		internal void RegisterObject(GameObject obj,uint attribute, uint userAttr, int groupId)
		{
            var mesh = obj.GetComponent<MeshFilter>().sharedMesh;

			// Offsets are byte offsets at 12 bytes per triangle or vertex, so after 10 earlier
			// triangles the next shape's TriangleOffset is 120. Indices are stored as they are in
			// the mesh, relative to this shape's own vertices.
			var shape = new ShapeData(attribute, userAttr, groupId, m_triangles.Count * 4 * 3, mesh.triangles.Length / 3, m_vertecies.Count * 4 * 3, mesh.vertexCount);
			// Bounds start inverted so that the first vertex sets both.
			shape.Min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			shape.Max = new Vector3(float.MinValue, float.MinValue, float.MinValue);

			//　三角形
			for (int i = 0; i < mesh.triangles.Length; i += 3)
			{
				var tri = new TriangleData();
				for (int j = 0; j < 3; j++)
				{
					tri.Indices[j] = mesh.triangles[i + j];
				}
				m_triangles.Add(tri);
			}
			for (int i = 0; i < mesh.vertexCount; i++)
			{
				var vec = obj.transform.localToWorldMatrix.MultiplyPoint(mesh.vertices[i]);
				// As a rounding example, 1.23456 becomes Floor(1234.56 + 0.5) / 1000 = 1.235.
				vec.x = GetFixedValue(vec.x);
				vec.y = GetFixedValue(vec.y);
				vec.z = GetFixedValue(vec.z);
				m_vertecies.Add(vec);

				shape.Min = Vector3.Min(vec, shape.Min);
				shape.Max = Vector3.Max(vec, shape.Max);
			}
			// Each extent is forced to at least 0.001 by lowering Min, so a flat floor with Max.y
			// 2 gets Min.y 1.999.
			var newMax = shape.Max - shape.Min;
			var comp = new Vector3(0.001f, 0.001f, 0.001f);
			newMax = Vector3.Max(comp, newMax);
			shape.Min = shape.Max - newMax;


			m_shapes.Add(shape);
		}

		internal void RegisterNavigationProbe(GameObject obj)
		{
			// The root's probe type applies to every descendant, and only descendants' positions
			// are recorded, not the root's own.
			var probe = obj.GetComponent<NavigationProbe>();
			for (int i = 0; i < obj.transform.childCount; i++)
			{
				RegisterNavigationProbe(obj.transform.GetChild(i), probe);
			}
		}

		private void RegisterNavigationProbe(Transform transform, NavigationProbe probe)
		{
			if (probe.Type == ProbeType.Inner)
			{
				m_probe.Inner.Add(transform.position);
			}
			else
			{
				m_probe.Outer.Add(transform.position);
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				RegisterNavigationProbe(transform.GetChild(i), probe);
			}
		}


		private float GetFixedValue(float a)
		{
			return (int)Math.Floor(a * 1000d + 0.5) / 1000f;
		}

		internal void Save(BinaryWriter writer, string name)
		{
			// The four one-byte magic characters and the 4-byte version fill 8 bytes, and
			// alignment then moves to 16 when the stream starts at 0.
			writer.Write('C');
			writer.Write('B');
			writer.Write('I');
			writer.Write('N');
			writer.Write(Version);

			writer.BaseStream.Position = (writer.BaseStream.Position + 15) & ~15;

			// Five offset/count pairs take 40 bytes, padded to 48, so the first section starts
			// right after the table, at 64 in that case.
			int pos = (int)writer.BaseStream.Position + 48;
			writer.Write(pos);
			writer.Write(m_shapes.Count);

			// Each shape takes 64 bytes, and later sections are rounded up to 16, so 5 triangles
			// take 60 bytes padded to 64.
			pos += m_shapes.Count * ShapeData.BinarySize() ;
			writer.Write(pos);
			writer.Write(m_triangles.Count);
			pos += (m_triangles.Count * 4 * 3 + 15) & ~15;
			writer.Write(pos);
			writer.Write(m_vertecies.Count);
			pos += (m_vertecies.Count * 4 * 3 + 15) & ~15;

			writer.Write(pos);
			writer.Write(m_probe.Inner.Count);
			pos += (m_probe.Inner.Count * 4 * 3 + 15) & ~15;
			writer.Write(pos);
			writer.Write(m_probe.Outer.Count);
			pos += (m_probe.Outer.Count * 4 * 3 + 15) & ~15;

			// Skips the table's padding so the shapes start exactly at the first offset written
			// above.
			writer.BaseStream.Position = (writer.BaseStream.Position + 15) & ~15;

			foreach (var item in m_shapes)
			{
				item.Save(writer);
			}
			foreach (var item in m_triangles)
			{
				writer.Write(item.Indices[0]);
				writer.Write(item.Indices[1]);
				writer.Write(item.Indices[2]);
			}
			writer.BaseStream.Position = (writer.BaseStream.Position + 15) & ~15;

			foreach (var item in m_vertecies)
			{
				writer.Write(item.x);
				writer.Write(item.y);
				writer.Write(item.z);
			}
			writer.BaseStream.Position = (writer.BaseStream.Position + 15) & ~15;

			foreach (var item in m_probe.Inner)
			{
				writer.Write(item.x);
				writer.Write(item.y);
				writer.Write(item.z);
			}
			writer.BaseStream.Position = (writer.BaseStream.Position + 15) & ~15;
			foreach (var item in m_probe.Outer)
			{
				writer.Write(item.x);
				writer.Write(item.y);
				writer.Write(item.z);
			}

			// 補正
			if ((writer.BaseStream.Position & 15) != 0)
			{
				writer.BaseStream.Position = ((writer.BaseStream.Position + 15) & ~15) - 1;
				writer.Write((byte)0);
			}
		}

		private class TriangleData
		{
			internal int[] Indices { get; private set; }
			internal TriangleData() { Indices = new int[3]; }
		}

		private class ShapeData
		{
			internal uint Attribute { get; set; }

			internal uint UserAttribute { get; set; }
			internal int GroupId { get; set; }
			internal int TriangleOffset { get; set; }
			internal int TriangleCount { get; set; }
			internal int VertexOffset { get; set; }
			internal int VertexCount { get; set; }
			internal Vector3 Max { get; set; }
			internal Vector3 Min { get; set; }
			internal ShapeData(uint attribute, uint uAttr, int groupId, int triOffset, int triCount, int vertOffset, int vertCount)
			{
				Attribute = attribute;
				UserAttribute = uAttr;
				GroupId = groupId;
				TriangleOffset = triOffset;
				TriangleCount = triCount;
				VertexOffset = vertOffset;
				VertexCount = vertCount;
			}

			internal static int BinarySize()
			{
				// Thirteen 4-byte fields make 52 bytes, rounded up to 64, and this must match the
				// fields written by Save.
				int ret = 4 * 13;
				return (ret + 15) & ~15;
			}
			internal void Save(BinaryWriter writer)
			{
				writer.Write(Attribute);
				writer.Write(UserAttribute);
				writer.Write(GroupId);
				writer.Write(TriangleOffset);
				writer.Write(TriangleCount);
				writer.Write(VertexOffset);
				writer.Write(VertexCount);
				writer.Write(Min.x);
				writer.Write(Min.y);
				writer.Write(Min.z);
				writer.Write(Max.x);
				writer.Write(Max.y);
				writer.Write(Max.z);
				// Pads to the next 16-byte boundary, which matches BinarySize because each shape
				// starts aligned.
				writer.BaseStream.Position = (writer.BaseStream.Position + 15) & ~15;
			}
		}

		private class ProbeData
		{
			internal List<Vector3> Inner { get; set; }
			internal List<Vector3> Outer { get; set; }

			internal ProbeData()
			{
				Inner = new List<Vector3>();
				Outer = new List<Vector3>();
			}
		}
	}

}
