/*
 * Builds a flat square mesh cut into nine quads by a 4×4 grid of points around an inner square,
 * with four vertices per quad. Generate must run first; it fills the table, then the vertices,
 * triangles, UVs and colours in that order. SetInnerSize and SetOuterSize later move only the
 * table points and vertex positions.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class NineSlicedMesh : MonoBehaviour
{
	private int xSize = 4;

	private int ySize = 4;

	private Mesh mesh;
	private Vector3[] outers;
	private Vector3[] inners;
	/// <summary>
	/// Indexed table[row][column]: rows 0 and 3 take the outer y and rows 1 and 2 the inner y;
	/// columns 0 and 3 take the outer x and columns 1 and 2 the inner x.
	/// </summary>
	private Vector3[][] table;
	
	private Vector3[] vertices;
	private int[] triangles;
	
	private Vector2[] uv;
	private Vector2[] uvs;
	private Color32[] colors;

	private Color m_InnerColor = Color.white;
	private Color m_OuterColor = Color.white;

	public string sortingLayerName;

	public int sortingOrder;

	/// <summary>
	/// Sorting layer and order are applied only here, so later edits to the public fields don't
	/// reach the renderer.
	/// </summary>
	void Awake()
	{
		uv = new Vector2[4];
		uv[0] = new Vector2(0, 1);
		uv[1] = new Vector2(1, 1);
		uv[2] = new Vector2(0, 0);
		uv[3] = new Vector2(1, 0);
		GetComponent<MeshRenderer>().sortingLayerName = sortingLayerName;
		GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
	}
	
	public void Generate(int outerSize, int innerSize, Color outerColor, Color innerColor)
	{
		// Integer division means an odd outerSize of 101 puts the corners at plus or minus 50.
		var halfOfOuter = outerSize / 2;
		outers = new Vector3[4];
		outers[0].Set(-halfOfOuter, -halfOfOuter, 0);
		outers[1].Set(halfOfOuter, -halfOfOuter, 0);
		outers[2].Set(-halfOfOuter, halfOfOuter, 0);
		outers[3].Set(halfOfOuter, halfOfOuter, 0);

		var halfOfInner = innerSize / 2;
		inners = new Vector3[4];
		inners[0].Set(-halfOfInner, -halfOfInner, 0);
		inners[1].Set(halfOfInner, -halfOfInner, 0);
		inners[2].Set(-halfOfInner, halfOfInner, 0);
		inners[3].Set(halfOfInner, halfOfInner, 0);

		m_OuterColor = outerColor;
		m_InnerColor = innerColor;

		GetComponent<MeshFilter>().mesh = mesh = new Mesh();
		mesh.name = "DeadZone";
		
		table = new Vector3[xSize][];
		for (int i = 0; i < xSize; i++)
		{
			table[i] = new Vector3[ySize];
		}

		// Three cells per axis give 9 quads, which need 36 vertices and 54 triangle indices.
		vertices = new Vector3[(xSize - 1) * (ySize - 1) * 4];
		uvs = new Vector2[vertices.Length];
		colors = new Color32[vertices.Length];
		triangles = new int[(xSize - 1) * (ySize - 1) * 6];

		SetTablePoints(outers, inners);

		SetVertices();

		SetTriangles();

		SetUVandColor();
	}

	void SetTablePoints(Vector3[] outers, Vector3[] inners)
	{
		
		// 1 - 4 * 4 ( point numbers are == vertice number )
		/*    0 - 1 - 2 - 3
		 *    |   |   |   |
		 *    4 - 5 - 6 - 7
		 *    |   |   |   |
		 *    8 - 9 - 10- 11
		 *    |   |   |   | 
		 *    12- 13- 14- 15 */

		/*   The corner points(0,3,12,15) is same as outer points */

		/*   Middle points(5,6,9,10) is same as inner points */

		//Top left corner
		table[0][0] = outers[0];
		table[0][1].Set(inners[0].x, outers[0].y, 0);
		table[1][0].Set(outers[0].x, inners[0].y, 0);
		table[1][1] = inners[0];

		//Top Right corner 
		table[0][3] = outers[1];
		table[0][2].Set(inners[1].x, outers[1].y, 0);
		table[1][3].Set(outers[1].x, inners[1].y, 0);
		table[1][2] = inners[1];

        //Bottom Left corner
        table[3][0] = outers[2];
        table[3][1].Set(inners[2].x, outers[2].y, 0);
        table[2][0].Set(outers[2].x, inners[2].y, 0);
		table[2][1] = inners[2];

		//Bottom right corner
		table[3][3] = outers[3];
		table[3][2].Set(inners[3].x, outers[3].y, 0);
		table[2][3].Set(outers[3].x, inners[3].y, 0);
		table[2][2] = inners[3];
	}

	void SetVertices()
	{
		int i = 0;
		for (int x = 0; x < xSize - 1; x++)
		{
			for (int y = 0; y < ySize - 1; y++)
			{
				// The first cell (i 0) and the last (i 32) store row x+1 ahead of row x; the other
				// seven cells store row x first.
				if (i == 0 || i == 32)
				{
					vertices[i + 2] = table[x][y];
					vertices[i + 3] = table[x][y + 1];
					vertices[i] = table[x + 1][y];
					vertices[i + 1] = table[x + 1][y + 1];
				}
				else
				{
					vertices[i] = table[x][y];
					vertices[i + 1] = table[x][y + 1];
					vertices[i + 2] = table[x + 1][y];
					vertices[i + 3] = table[x + 1][y + 1];
				}

				i += 4;
			}
		}
		mesh.vertices = vertices;
	}

	void SetTriangles()
	{
		int v = 0, t = 0;
		while (v < vertices.Length)
		{
			// Each quad becomes two triangles, (v, v+2, v+1) and (v+1, v+2, v+3), which share the
			// edge from v+1 to v+2.
			triangles[t] = v;
			triangles[t + 1] = v + 2;
			triangles[t + 2] = v + 1;
			triangles[t + 3] = v + 1;
			triangles[t + 4] = v + 2;
			triangles[t + 5] = v + 3;
			v += 4;
			t += 6;
		}
		mesh.triangles = triangles;
	}

	void SetUVandColor()
	{
		for (int i = 0; i < vertices.Length; i += 4)
		{
			uvs[i] = uv[0];
			uvs[i + 1] = uv[1];
			uvs[i + 2] = uv[2];
			uvs[i + 3] = uv[3];

			// i 16 is the centre cell (x 1, y 1); it is skipped, so its four vertices keep the
			// all-zero default Color32.
			if (i != 16)
			{
				colors[i] = m_OuterColor;
				colors[i + 1] = m_OuterColor;
				colors[i + 2] = m_OuterColor;
				colors[i + 3] = m_OuterColor;
			}
		}
		// These twelve indices are exactly the vertices on inner-square corners (table rows and
		// columns 1–2), so only the vertices touching the inner square get the inner colour.
		colors[1] = m_InnerColor;
		colors[6] = m_InnerColor;
		colors[7] = m_InnerColor;
		colors[10] = m_InnerColor;
		colors[13] = m_InnerColor;
		colors[15] = m_InnerColor;
		colors[20] = m_InnerColor;
		colors[22] = m_InnerColor;
		colors[25] = m_InnerColor;
		colors[28] = m_InnerColor;
		colors[29] = m_InnerColor;
		colors[34] = m_InnerColor;

		mesh.uv = uvs;
		mesh.colors32 = colors;
	}


	public void SetInnerSize(int innerSize)
	{
		// Unlike Generate, this does not halve innerSize; it uses the value directly as the
		// half-extent.
		inners = new Vector3[4];
		inners[0].Set(-innerSize, -innerSize, 0);
		inners[1].Set(innerSize, -innerSize, 0);
		inners[2].Set(-innerSize, innerSize, 0);
		inners[3].Set(innerSize, innerSize, 0);

		// Generate must have run, since this reuses outers, table and mesh. Triangles, UVs and
		// colours stay valid because the vertex count and order don't change.
		SetTablePoints(outers, inners);
		SetVertices();
    }

	/// <summary>
	/// outerSize is used as a half-extent.
	/// </summary>
	public void SetOuterSize(int outerSize)
    {
		outers = new Vector3[4];
		outers[0].Set(-outerSize, -outerSize, 0);
		outers[1].Set(outerSize, -outerSize, 0);
		outers[2].Set(-outerSize, outerSize, 0);
		outers[3].Set(outerSize, outerSize, 0);

		SetTablePoints(outers, inners);
		SetVertices();
	}
}
