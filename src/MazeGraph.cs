/*
 * Builds random maze layouts as lists of BuildCommand wall pieces for four board shapes:
 * concentric rings, a square grid, a triangle made of triangles, and a hexagon made of hexagons.
 * Each public generator gives every cell a vertex number, with 0 for the centre area and N-1 for
 * the outside, and records neighbours in a 0/1 adjacency matrix. It then calls the randomized dfs
 * until the path that dfs returns, listed from the exit back to the start, passes the centre far
 * enough from the exit. Edges along that path are marked open, and each other cell face is emitted
 * through the shape's placement helper. The player cohort shifts the required path length before
 * the search.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MazeGraph {
	public MazeGraph() {
	}

	/// <summary>
	/// Circular maze: cell (layer l, angle angI) is vertex 1 + l*anglesCnt + angI, with layer 0 the
	/// ring next to the centre.
	/// </summary>
	public List<BuildCommand> GenerateBasic(int layers, int anglesCnt, bool shouldCleanRedundant, int minDist, bool isDeadEndPresent) {
		// The dead-end layout needs at least 9 angles and 4 layers; the picks for v2 and v3 below
		// rely on that ring width.
		if (isDeadEndPresent) {
			if (anglesCnt < 9) {
				anglesCnt = 9;
			}

			if (layers < 4) {
				layers = 4;
			}
		}

		// Cohort adjustments; the "easier" groups need a path 5 steps shorter and the "harder"
		// groups one 5 steps longer.
		if (VoodooSauce.GetPlayerCohort () == "Square level 3, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, easier") {

			minDist -= 5;
		}

		if (VoodooSauce.GetPlayerCohort () == "Square level 3, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, harder") {

			minDist += 5;
		}

		// The path cannot be longer than the cell count allows, e.g. 9 angles x 4 layers caps
		// minDist at 32.
		if (minDist > anglesCnt * layers - 4) {
			minDist = anglesCnt * layers - 4;
		}

		//Generating graph
		int N = 2 + anglesCnt * layers;
		// N = 2 + cells; for 9 x 4 that is 38 vertices, with 0 the centre and 37 the outside.
		int[,] mat = new int[N, N];
		int i, j;
		// The diagonal holds self-loops, but dfs marks a vertex used before it scans neighbours,
		// so it never follows them.
		for (i = 0; i < N; i++) {
			for (j = 0; j < N; j++) {
				if (i == j) {
					mat [i, j] = 1;
				} else {
					mat [i, j] = 0;
				}
			}
		}
		int v2, v3;
		// With a dead end, the centre opens to two inner-ring cells: Range with ints excludes the
		// max, so v2 is 2 or 3 and v3 is anglesCnt-1 or anglesCnt; with exactly 9 angles they are
		// fixed at 1 and 9.
		if (isDeadEndPresent) {
			v2 = UnityEngine.Random.Range (2, 4);
			if (anglesCnt == 9) {
				v2 = 1;
			}
			v3 = UnityEngine.Random.Range (anglesCnt - 1, anglesCnt + 1);
			if (anglesCnt == 9) {
				v3 = anglesCnt;
			}
			mat [0, v2] = 1;
			mat [v2, 0] = 1;
			mat [0, v3] = 1;
			mat [v3, 0] = 1;
		} else {
			// Without a dead end, the centre connects only to cell 1.
			mat [0, 1] = 1;
			mat [1, 0] = 1;
		}
		int lastV;
		// Outer-ring cells link to the outside in one direction only; dfs stops when it reaches
		// N-1, so the reverse entry is never needed.
		for (lastV = 0; lastV < anglesCnt; lastV++) {
			mat [N - 1 - anglesCnt + lastV, N - 1] = 1;
		}
		int l, angI;
		// Each cell links outward to the same angle in the next layer and sideways to the next
		// angle; the last angle wraps, e.g. with 9 angles angI 8 links to angI 0 of the same
		// layer.
		for (l = 0; l < layers; l++) {
			for (angI = 0; angI < anglesCnt; angI++) {
				int curV = 1 + l * anglesCnt + angI;
				int nextV, rotV;
				if (l + 1 < layers) {
					nextV = curV + anglesCnt;
					mat [curV, nextV] = 1;
					mat [nextV, curV] = 1;
				}
				rotV = curV + 1;
				if (angI + 1 == anglesCnt) {
					rotV -= anglesCnt;
				}
				mat [curV, rotV] = 1;
				mat [rotV, curV] = 1;
			}
		}

		//Generate random graph till it is valid
		bool[] used = new bool[N];
		List<int> foundVs = new List<int>();

		bool noProb;
		// Each pass retries until the centre appears at least minDist*4/5 steps from the exit,
		// keeps the path if it has at least minDist vertices, and otherwise relaxes minDist by
		// one, e.g. 20 needs index 16.
		for(; minDist > 0; minDist--) {
			noProb = false;
			while (!noProb) {
				int v;
				for (v = 0; v < used.Length; v++) {
					used [v] = false;
				}
				foundVs.Clear();
				// Start is any vertex from anglesCnt+1 up to N-1, which skips the inner ring;
				// starting at N-1 gives the path [N-1] with no centre, so that attempt repeats.
				int start = UnityEngine.Random.Range (anglesCnt + 1, N);
				if (!isDeadEndPresent) {
					start = 0;
				}
				dfs (start, mat, used, foundVs);
				// foundVs runs from the exit back to the start, so the index of vertex 0 is its
				// step count from the exit.
				for (v = 0; v < foundVs.Count; v++) {
					if (foundVs [v] == 0) {
						if (v >= minDist * 4 / 5) {
							noProb = true;
							break;
						}
					}
				}
			}
			if (foundVs.Count >= minDist) {
				break;
			}
		}
		// Reached when every pass fell short or when minDist was exactly 0 on entry; if minDist
		// starts at or below 0, no search runs and foundVs stays empty.
		if (minDist == 0) {
			Debug.Log ("BAD!");
		}



		//Fill walls
		bool[,] walls = new bool[N, N];
		// used now marks the vertices on the path, which the cleaning option reads below.
		used = new bool[N];
		int z;
		for (z = 0; z < foundVs.Count; z++) {
			used [foundVs[z]] = true;
		}
		int x, y;
		for (x = 0; x < N; x++) {
			for (y = 0; y < N; y++) {
				walls [x, y] = false;
			}
		}
		// A true entry means an open passage between consecutive path vertices; a face is emitted
		// only where this is false.
		for (z = 0; z < foundVs.Count - 1; z++) {
			walls [foundVs [z], foundVs [z + 1]] = true;
			walls [foundVs [z + 1], foundVs [z]] = true;
		}



		//Place blocks
		float segAng = 360f / anglesCnt;

		// Ring radii grow from 5 to 17; with 4 layers layerRad is 3, giving circles at 5, 8, 11,
		// 14 and 17.
		float centRad = 5f;
		float layerRad = 12f / layers;
		List<BuildCommand> ans = new List<BuildCommand>();
		// Inner circle: vertex angI+1 is the inner-ring cell at that angle. With 9 angles segAng
		// is 40, so angI 0 spans from -20 wrapped to 340 up to 20; from can exceed to when an arc
		// crosses 0. These arcs ignore the cleaning option.
		for (angI = 0; angI < anglesCnt; angI++) {
			if (walls [0, angI + 1])
				continue;
			float rot = segAng * angI;
			float from = rot - segAng / 2f;
			float to = rot + segAng / 2f;
			if (from < 0) {
				from += 360;
			}
			ans.Add (new BuildCommand().AssignLerp (centRad, from, to));
		}
		// Outer circle at radius centRad + 12, open only where the outer cell's exit edge is on
		// the path.
		for (angI = 0; angI < anglesCnt; angI++) {
			if (walls [N - 1 - anglesCnt + angI, N - 1])
				continue;
			float rot = segAng * angI;
			float from = rot - segAng / 2f;
			float to = rot + segAng / 2f;
			if (from < 0) {
				from += 360;
			}
			ans.Add (new BuildCommand().AssignLerp (centRad + layers * layerRad, from, to));
		}
		for (l = 0; l < layers; l++) {
			for (angI = 0; angI < anglesCnt; angI++) {
				int curV = 1 + l * anglesCnt + angI;
				// Arc between layer l and l+1 at radius centRad+(l+1)*layerRad.
				if (l + 1 < layers) {
					int nextV = curV + anglesCnt;
					if (!walls [curV, nextV]) {
						// With cleaning on, a face is kept only if at least one of its two cells
						// lies on the path.
						if (!shouldCleanRedundant || used [curV] || used [nextV]) {
							float rot = segAng * angI;
							float from = rot - segAng / 2f;
							float to = rot + segAng / 2f;
							if (from < 0) {
								from += 360;
							}
							ans.Add (new BuildCommand ().AssignLerp (centRad + (l + 1) * layerRad, from, to));
						}
					}
				}
				int rotV = curV + 1;
				if (angI + 1 == anglesCnt) {
					rotV -= anglesCnt;
				}
				if (!walls [curV, rotV]) {
					if (!shouldCleanRedundant || used [curV] || used [rotV]) {
						// Radial wall on the boundary between angle angI and angI+1, spanning
						// layer l's radii; with 9 angles and angI 0 it sits at 20 degrees.
						float rot = segAng * (angI + 1) - segAng / 2f;
						ans.Add (new BuildCommand ().AssignBlock (centRad + l * layerRad, centRad + (l + 1) * layerRad, rot));
					}
				}
			}
		}


		return ans;
	}

	/// <summary>
	/// Square maze over a size x size grid whose middle centreSize x centreSize block collapses
	/// into vertex 0.
	/// </summary>
	public List<BuildCommand> GenerateSquare(int size, int centreSize, bool shouldCleanRedundant, int minDist, bool isDeadEndPresent) {
		// size is raised to at least 7, and centreSize takes the parity of size so the block is
		// centred; an oversize block becomes size-2. For example, size 9 with centreSize 2 gives
		// 3.
		if (size < 7) {
			size = 7;
		}
		if (size % 2 != centreSize % 2) {
			centreSize++;
		}
		if (centreSize >= size) {
			centreSize = size - 2;
		}

		if (VoodooSauce.GetPlayerCohort () == "Square level 3, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, easier") {

			minDist -= 5;
		}

		if (VoodooSauce.GetPlayerCohort () == "Square level 3, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, harder") {

			minDist += 10;
		}


		//Generate graph
		int cnt = 1;
		// A cell belongs to the centre when both indices lie within centreSize/2 of the middle
		// index (size-1)/2. For size 9 and centre 3, that is rows and columns 3..5. Other cells
		// are numbered from 1 in row-major order, and the final cnt becomes N-1, the outside.
		int[,] to = new int[size, size];
		int i, j;
		for (i = 0; i < size; i++) {
			for (j = 0; j < size; j++) {
				if (Mathf.Abs (i - (size - 1) / 2f) < centreSize / 2f + 0.001 &&
					Mathf.Abs (j - (size - 1) / 2f) < centreSize / 2f + 0.001) {
					to [i, j] = 0;
				} else {
					to [i, j] = cnt++;
				}
			}
		}
		int N = cnt + 1;
		int[,] mat = new int[N, N];
		int x, y;
		// Links go to the cell above and to the left, and border cells on all four sides link to
		// the outside. The centre takes links only from cells directly above its top row, except
		// in column size/2.
		for (x = 0; x < size; x++) {
			for (y = 0; y < size; y++) {
				if (x == 0) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				} else if(to[x, y] != 0 && to[x - 1, y] != 0 || 
					to[x, y] == 0 && to[x - 1, y] != 0 && y != size / 2) {

					mat [to [x, y], to [x - 1, y]] = 1;
					mat [to [x - 1, y], to [x, y]] = 1;
				}
				if (y == 0) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				} else if(to[x, y] != 0 && to[x, y - 1] != 0) {
					mat [to [x, y], to [x, y - 1]] = 1;
					mat [to [x, y - 1], to [x, y]] = 1;
				}

				if (x == size - 1) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				}
				if (y == size - 1) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				}
			}
		}
		for (x = 0; x < N; x++) {
			mat [x, x] = 1;
		}



		//Generate random graph till it is valid
		bool[] used = new bool[N];
		List<int> foundVs = new List<int>();
		bool noProb;
		// This loop has no decrement, but the inner loop ends only once 0 sits at index >=
		// minDist, which makes the count larger than minDist, so the break below ends it after one
		// pass.
		while (minDist > 0) {
			noProb = false;
			while (!noProb) {
				for (x = 0; x < used.Length; x++) {
					used [x] = false;
				}
				// The four corner cells are pre-marked, so the search never steps into them unless
				// it starts there.
				used [to [0, 0]] = true;
				used[to[0, size - 1]] = true;
				used[to[size - 1, 0]] = true;
				used[to[size - 1, size - 1]] = true;
				foundVs.Clear();
				// Start is in the upper-numbered half, N/2..N-1, which with row-major numbering
				// lies toward the lower rows.
				int start = UnityEngine.Random.Range (N / 2, N);
				if (!isDeadEndPresent) {
					start = 0;
				}
				dfs (start, mat, used, foundVs);
				for (x = 0; x < foundVs.Count; x++) {
					if (foundVs [x] == 0) {
						if (x >= minDist) {
							noProb = true;
							break;
						}
					}
				}
			}
			if (foundVs.Count > minDist) {
				break;
			}
		}
		// Logged only when minDist was exactly 0 on entry; any value at or below 0 skips the
		// search and leaves foundVs empty.
		if (minDist == 0) {
			Debug.Log ("BAD!");
		}



		//Fill walls
		bool[,] walls = new bool[N, N];
		used = new bool[N];
		for (x = 0; x < foundVs.Count; x++) {
			used [foundVs[x]] = true;
		}
		for (x = 0; x < N; x++) {
			for (y = 0; y < N; y++) {
				walls [x, y] = false;
			}
		}
		for (x = 0; x < foundVs.Count - 1; x++) {
			walls [foundVs [x], foundVs [x + 1]] = true;
			walls [foundVs [x + 1], foundVs [x]] = true;
		}




		List<BuildCommand>  ans = new List<BuildCommand>();
		//Build blocks, find edges
		for (int i1 = 0; i1 < size; i1++) {
			for (int j1 = 0; j1 < size; j1++) {
				if (i1 == 0) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					// When a path exists, N-1 is its first vertex and so is marked used, which
					// means cleaning never drops border faces.
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddBlockCommand(ans, size, i1, j1, 1);
					}
				} else {
					int v1 = to [i1, j1];
					int v2 = to [i1 - 1, j1];
					if (v1 != 0 || v2 != 0) {
						if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
							AddBlockCommand(ans, size, i1, j1, 1);			
						}
					}
				}
				if (j1 == 0) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {	
						AddBlockCommand(ans, size, i1, j1, 0);			
					}
				} else {
					int v1 = to [i1, j1];
					int v2 = to [i1, j1 - 1];
					if (v1 != 0 || v2 != 0) {
						if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {		
							AddBlockCommand(ans, size, i1, j1, 0);			
						}
					}
				}

				if (i1 == size - 1) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddBlockCommand(ans, size, i1, j1, 3);
					}
				}
				if (j1 == size - 1) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddBlockCommand(ans, size, i1, j1, 2);
					}
				}
			}
		}

		return ans;
	}

	/// <summary>
	/// dim is 30/size, so the board spans -15..15 with row 0 at the top. For size 10, cell (0,0) is
	/// centred at (-13.5, 13.5). dir 0 is the left edge, 1 the top, 2 the right, and 3 the bottom.
	/// </summary>
	private void AddBlockCommand(List<BuildCommand> commands, int size, int i, int j, int dir) {
		float dim = 30f / size;
		float x = dim * (j + 0.5f - size / 2f);
		float y = dim * (size - i - 1 + 0.5f - size / 2f);
		if (dir == 0) {
			commands.Add (new BuildCommand ().AssignSegment (new Vector2 (x - dim / 2, y - dim / 2), 
				new Vector2 (x - dim / 2, y + dim / 2)));
		}
		if (dir == 1) {
			commands.Add (new BuildCommand ().AssignSegment (new Vector2 (x - dim / 2, y + dim / 2), 
				new Vector2 (x + dim / 2, y + dim / 2)));
		}
		if (dir == 2) {
			commands.Add (new BuildCommand ().AssignSegment (new Vector2 (x + dim / 2, y - dim / 2), 
				new Vector2 (x + dim / 2, y + dim / 2)));
		}
		if (dir == 3) {
			commands.Add (new BuildCommand ().AssignSegment (new Vector2 (x - dim / 2, y - dim / 2), 
				new Vector2 (x + dim / 2, y - dim / 2)));
		}
	}

	/// <summary>
	/// Triangle maze: row i holds 2i+1 triangles, and an even j shares its bottom edge with (i+1,
	/// j+1) in the next row.
	/// </summary>
	public List<BuildCommand> GenerateTriangle(int size, bool shouldCleanRedundant, int minDist, bool isDeadEndPresent) {
		if (size < 7) {
			size = 7;
		}

		if (VoodooSauce.GetPlayerCohort () == "Square level 3, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, easier") {
			
			minDist -= 5;
		}

		if (VoodooSauce.GetPlayerCohort () == "Square level 3, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, harder") {

			minDist += 10;
		}


		//Generate graph
		int cnt = 1;
		int[,] to = new int[size, 2 * size + 1];
		// centUp is forced odd; for size 7 it is 5, and the centre is row 4 j 4, row 5 j 4..6 and
		// row 6 j 4..8, nine cells.
		int centUp = size / 2 + 1;
		if (centUp % 2 == 0) {
			centUp++;
		}
		int i, j;
		for (i = 0; i < size; i++) {
			for (j = 0; j < i * 2 + 1; j++) {
				if (i == centUp - 1 && j == i || i == centUp && Mathf.Abs(i - j) < 2 ||
					i == centUp + 1 && Mathf.Abs(i - j) < 3) {
					to [i, j] = 0;
				} else {
					to [i, j] = cnt++;
				}
			}
		}
		int N = cnt + 1;
		int[,] mat = new int[N, N];
		int x, y;
		// Links go to the left neighbour in the row; the first and last triangles link to the
		// outside, and even cells link downward, or to the outside on the last row.
		for (x = 0; x < size; x++) {
			for (y = 0; y < 2 * x + 1; y++) {
				if (y == 0) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				} else if(to[x, y] != 0 && to[x, y - 1] != 0) {
					mat [to [x, y], to [x, y - 1]] = 1;
					mat [to [x, y - 1], to [x, y]] = 1;
				}
				if (y == 2 * x) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				}
				if (y % 2 == 0) {
					if (x + 1 < size) {
						if (to [x, y] != 0 && to [x + 1, y + 1] != 0) {
							mat [to [x, y], to [x + 1, y + 1]] = 1;
							mat [to [x + 1, y + 1], to [x, y]] = 1;
						}
					} else {
						mat [to [x, y], N - 1] = 1;
						mat [N - 1, to [x, y]] = 1;
					}
				}

				// The centre's tip cell opens to its left and right neighbours; the != 0 tests
				// leave these as the centre's only links.
				if (x == centUp - 1 && y == x) {
					mat [to [x, y], to [x, y - 1]] = 1;
					mat [to [x, y - 1], to [x, y]] = 1;
					mat [to [x, y], to [x, y + 1]] = 1;
					mat [to [x, y + 1], to [x, y]] = 1;
				}
			}
		}
		for (x = 0; x < N; x++) {
			mat [x, x] = 1;
		}


		//Generate random graph till it is valid
		bool[] used = new bool[N];
		List<int> foundVs = new List<int>();
		bool noProb;
		// Same relaxing search as the ring maze, with a 3/5 threshold; a path is kept once it has
		// more than minDist vertices.
		for (; minDist > 0; minDist--) {
			noProb = false;
			while (!noProb) {
				for (x = 0; x < used.Length; x++) {
					used [x] = false;
				}
				foundVs.Clear();
				int start = UnityEngine.Random.Range (N / 2, N);
				if (!isDeadEndPresent) {
					start = 0;
				}
				dfs (start, mat, used, foundVs);
				for (x = 0; x < foundVs.Count; x++) {
					if (foundVs [x] == 0) {
						if (x >= minDist * 3 / 5) {
							noProb = true;
							break;
						}
					}
				}
			}
			if (foundVs.Count > minDist) {
				break;
			}
		}
		if (minDist == 0) {
			Debug.Log ("BAD!");
		}



		//Fill walls
		bool[,] walls = new bool[N, N];
		used = new bool[N];
		for (x = 0; x < foundVs.Count; x++) {
			used [foundVs[x]] = true;
		}
		for (x = 0; x < N; x++) {
			for (y = 0; y < N; y++) {
				walls [x, y] = false;
			}
		}
		for (x = 0; x < foundVs.Count - 1; x++) {
			walls [foundVs [x], foundVs [x + 1]] = true;
			walls [foundVs [x + 1], foundVs [x]] = true;
		}




		List<BuildCommand>  ans = new List<BuildCommand>();
		//Build blocks, find edges
		for (int i1 = 0; i1 < size; i1++) {
			for (int j1 = 0; j1 < 2 * i1 + 1; j1++) {
				if (j1 == 0) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddTriangleBlockCommand(ans, size, i1, j1, 0);
					}
				} else {
					int v1 = to [i1, j1];
					int v2 = to [i1, j1 - 1];
					if (v1 != 0 || v2 != 0) {
						if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
							if (j1 % 2 == 0) {
								AddTriangleBlockCommand(ans, size, i1, j1, 0);
							} else {
								AddTriangleBlockCommand(ans, size, i1, j1, 1);			
							}
						}
					}
				}

				if (j1 == 2 * i1) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						// Dir 1 at j1+1 gives the segment from (x+side, y-h/2) to (x, y+h/2),
						// which is the right edge of the last triangle.
						AddTriangleBlockCommand(ans, size, i1, j1 + 1, 1);
					}
				}
				if (j1 % 2 == 0) {
					if (i1 + 1 < size) {
						int v1 = to [i1, j1];
						int v2 = to [i1 + 1, j1 + 1];
						if (v1 != 0 || v2 != 0) {
							if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
								AddTriangleBlockCommand(ans, size, i1, j1, 2);
							}
						}
					} else {
						int v1 = to [i1, j1];
						int v2 = N - 1;
						if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {	
							AddTriangleBlockCommand(ans, size, i1, j1, 2);			
						}
					}
				}
			}
		}

		return ans;
	}

	/// <summary>
	/// side is half a triangle's edge, so edges are 2*side long and the height is side*sqrt(3). x
	/// reduces to side*(j-i), so the middle triangle of every row sits at x = 0. Dir 0 is the "/"
	/// edge rising to x, dir 1 the "\" edge falling to x, and dir 2 the base.
	/// </summary>
	private void AddTriangleBlockCommand(List<BuildCommand> commands, int size, int i, int j, int dir) {
		float side = 20f / size;
		float height = side * Mathf.Sqrt (3);

		float y = height * (size - i - 1 + 0.5f - size / 2f) + height * 2.5f;
		float x = side * (j + 0.5f - (i * 2 + 1) / 2f);

		if (dir == 0) {
			commands.Add (new BuildCommand ().AssignSegment (new Vector2 (x - side, y - height / 2), 
				new Vector2 (x, y + height / 2)));
		}
		if (dir == 1) {
			commands.Add (new BuildCommand ().AssignSegment (new Vector2 (x, y - height / 2), 
				new Vector2 (x - side, y + height / 2)));
		}
		if (dir == 2) {
			commands.Add (new BuildCommand ().AssignSegment (new Vector2 (x - side, y - height / 2), 
				new Vector2 (x + side, y - height / 2)));
		}
	}


	/// <summary>
	/// Hexagon maze with odd size of at least 7: row i has size-|size/2-i| cells, e.g.
	/// 4,5,6,7,6,5,4 for size 7, and the seven middle cells form the centre.
	/// </summary>
	public List<BuildCommand> GenerateHexa(int size, bool shouldCleanRedundant, int minDist, bool isDeadEndPresent) {
		if (size < 7) {
			size = 7;
		}
		if (size % 2 != 1) {
			size++;
		}

		if (VoodooSauce.GetPlayerCohort () == "Square level 3, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, easier" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, easier") {

			minDist -= 5;
		}

		if (VoodooSauce.GetPlayerCohort () == "Square level 3, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 5, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 7, harder" ||
			VoodooSauce.GetPlayerCohort () == "Square level 11, harder") {

			minDist += 5;
		}


		//Generate graph
		int cnt = 1;
		int[,] to = new int[size, size];
		int i, j, curSize;
		for (i = 0; i < size; i++) {
			curSize = size - Mathf.Abs (size / 2 - i);
			for (j = 0; j < curSize; j++) {
				if (i == size / 2 && Mathf.Abs(j - size / 2) <= 1 || Mathf.Abs(size / 2 - i) == 1 && 
					(j == size / 2 || j == size / 2 - 1)) {
					to [i, j] = 0;
				} else {
					to [i, j] = cnt++;
				}
			}
		}
		int N = cnt + 1;
		int[,] mat = new int[N, N];
		int x, y;
		// Rows widen and then narrow, so upper-half cells also link to (x-1, y-1) and lower-half
		// cells to (x-1, y+1), besides the same index above and the left neighbour.
		for (x = 0; x < size; x++) {
			curSize = size - Mathf.Abs (size / 2 - x);
			for (y = 0; y < curSize; y++) {
				if (x == 0) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				} else {
					if (to [x, y] != 0 && to [x - 1, y] != 0) {
						mat [to [x, y], to [x - 1, y]] = 1;
						mat [to [x - 1, y], to [x, y]] = 1;
					}
					if (x <= size / 2) {
						if (y > 0 && to [x, y] != 0 && to [x - 1, y - 1] != 0) {
							mat [to [x, y], to [x - 1, y - 1]] = 1;
							mat [to [x - 1, y - 1], to [x, y]] = 1;
						}
					} else {
						if (to [x, y] != 0 && to [x - 1, y + 1] != 0) {
							mat [to [x, y], to [x - 1, y + 1]] = 1;
							mat [to [x - 1, y + 1], to [x, y]] = 1;
						}
					}
					// The centre's two entrances: its cell at (size/2-1, size/2) links to the cell
					// above it, and the one at (size/2+1, size/2) links to the cell below it; for
					// size 7, (1,3) and (5,3).
					if (y == size / 2) {
						if (x == size / 2 - 1) {
							mat [to [x, y], to [x - 1, y]] = 1;
							mat [to [x - 1, y], to [x, y]] = 1;
						}
						if (x == size / 2 + 1) {
							mat [to [x, y], to [x + 1, y]] = 1;
							mat [to [x + 1, y], to [x, y]] = 1;
						}
					}
				}

				if (y == 0) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				} else if(to[x, y] != 0 && to[x, y - 1] != 0) {
					mat [to [x, y], to [x, y - 1]] = 1;
					mat [to [x, y - 1], to [x, y]] = 1;
				}

				if (x == size - 1) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				}
				if (y + 1 == curSize) {
					mat [to [x, y], N - 1] = 1;
					mat [N - 1, to [x, y]] = 1;
				}
			}
		}
		for (x = 0; x < N; x++) {
			mat [x, x] = 1;
		}


		//Generate random graph till it is valid
		bool[] used = new bool[N];
		List<int> foundVs = new List<int>();
		bool noProb;
		for (; minDist > 0; minDist--) {
			noProb = false;
			while (!noProb) {
				for (x = 0; x < used.Length; x++) {
					used [x] = false;
				}
				foundVs.Clear();
				// Start can be any cell, from 1 to N-2; the centre and the outside are excluded.
				int start = UnityEngine.Random.Range (1, N - 1);
				if (!isDeadEndPresent) {
					start = 0;
				}
				dfs (start, mat, used, foundVs);
				for (x = 0; x < foundVs.Count; x++) {
					if (foundVs [x] == 0) {
						if (x >= minDist * 3 / 5) {
							noProb = true;
							break;
						}
					}
				}
			}
			if (foundVs.Count > minDist) {
				break;
			}
		}
		if (minDist == 0) {
			Debug.Log ("BAD!");
		}



		//Fill walls
		bool[,] walls = new bool[N, N];
		used = new bool[N];
		for (x = 0; x < foundVs.Count; x++) {
			used [foundVs[x]] = true;
		}
		for (x = 0; x < N; x++) {
			for (y = 0; y < N; y++) {
				walls [x, y] = false;
				// The diagonal is marked open so that faces between two centre cells, where both
				// sides are vertex 0, are skipped.
				if (x == y) {
					walls [x, y] = true;
				}
			}
		}
		for (x = 0; x < foundVs.Count - 1; x++) {
			walls [foundVs [x], foundVs [x + 1]] = true;
			walls [foundVs [x + 1], foundVs [x]] = true;
		}




		List<BuildCommand>  ans = new List<BuildCommand>();
		//Build blocks, find edges
		for (int i1 = 0; i1 < size; i1++) {
			curSize = size - Mathf.Abs (size / 2 - i1);
			for (int j1 = 0; j1 < curSize; j1++) {
				if (i1 == 0) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddHexaSegment(ans, size, i1, j1, 0);
						AddHexaSegment(ans, size, i1, j1, 1);
					}
				} else {
					int v1 = to [i1, j1];
					int v2 = to [i1 - 1, j1];
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						// The same-index cell above is across the upper-right edge in the upper
						// half and across the upper-left edge in the lower half.
						if (i1 <= size / 2) {
							AddHexaSegment (ans, size, i1, j1, 1);
						} else {
							AddHexaSegment (ans, size, i1, j1, 0);
						}
					}

					if (i1 <= size / 2) {
						if (j1 > 0) {
							v2 = to [i1 - 1, j1 - 1];
							if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
								AddHexaSegment (ans, size, i1, j1, 0);
							}
						}
					} else {
						int v3 = to [i1 - 1, j1 + 1];
						if (!walls [v1, v3] && (!shouldCleanRedundant || used [v1] || used [v3])) {
							AddHexaSegment (ans, size, i1, j1, 1);
						}
					}
				}

				// Left border cells also close their upper-left face in the upper half and their
				// lower-left face in the lower half; the middle row gets both.
				if (j1 == 0) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddHexaSegment(ans, size, i1, j1, 5);
						if (i1 <= size / 2) {
							AddHexaSegment(ans, size, i1, j1, 0);
						}
						if (i1 >= size / 2) {
							AddHexaSegment(ans, size, i1, j1, 4);
						}
					}
				} else {
					int v1 = to [i1, j1];
					int v2 = to [i1, j1 - 1];
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddHexaSegment(ans, size, i1, j1, 5);
					}
				}

				if (i1 == size - 1) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddHexaSegment(ans, size, i1, j1, 3);
						AddHexaSegment(ans, size, i1, j1, 4);
					}
				}
				if (j1 + 1 == curSize) {
					int v1 = to [i1, j1];
					int v2 = N - 1;
					if (!walls [v1, v2] && (!shouldCleanRedundant || used [v1] || used [v2])) {
						AddHexaSegment(ans, size, i1, j1, 2);
						if (i1 <= size / 2) {
							AddHexaSegment(ans, size, i1, j1, 1);
						}
						if (i1 >= size / 2) {
							AddHexaSegment(ans, size, i1, j1, 3);
						}
					}
				}
			}
		}

		return ans;
	}

	/// <summary>
	/// side is 21/size and height = side*sqrt(3) is a cell's width; rows are height/2 + side/2
	/// apart, and each row is centred on x = 0. For size 7, the middle cell of the middle row is at
	/// the origin. dir 0..5 run upper-left, upper-right, right, lower-right, lower-left, left.
	/// </summary>
	private void AddHexaSegment(List<BuildCommand> commands, int size, int i, int j, int dir) {
		float side = 42f / size / 2f;
		float height = side * Mathf.Sqrt (3);

		float longSide = side * 2f;

		int curSize = size - Mathf.Abs (size / 2 - i);

		float y = (height / 2 + side / 2) * (size - i - 1 + 0.5f - size / 2f);
		float x = height * (j + 0.5f - curSize / 2f);


		if (dir == 0) {
			commands.Add (new BuildCommand ().AssignRSegment (new Vector2 (x, y + height / 2), 
				new Vector2 (x - height / 2, y + side / 2)));
		}
		if (dir == 1) {
			commands.Add (new BuildCommand ().AssignRSegment (new Vector2 (x, y + height / 2), 
				new Vector2 (x + height / 2, y + side / 2)));
		}
		if (dir == 2) {
			commands.Add (new BuildCommand ().AssignRSegment (new Vector2 (x + height / 2, y - side / 2), 
				new Vector2 (x + height / 2, y + side / 2)));
		}
		if (dir == 3) {
			commands.Add (new BuildCommand ().AssignRSegment (new Vector2 (x, y - height / 2), 
				new Vector2 (x + height / 2, y - side / 2)));
		}
		if (dir == 4) {
			commands.Add (new BuildCommand ().AssignRSegment (new Vector2 (x, y - height / 2), 
				new Vector2 (x - height / 2, y - side / 2)));
		}
		if (dir == 5) {
			commands.Add (new BuildCommand ().AssignRSegment (new Vector2 (x - height / 2, y - side / 2), 
				new Vector2 (x - height / 2, y + side / 2)));
		}
	}

	/// <summary>
	/// Randomized depth-first search toward the last vertex, the outside. Reaching it seeds
	/// foundVs, and each caller appends itself on return, so the list runs from the exit back to
	/// the start. A branch that fails leaves foundVs empty and its vertices still marked used.
	/// </summary>
	private void dfs(int v, int[,] mat, bool[] used, List<int> foundVs) {
		if (v == mat.GetLength (0) - 1) {
			foundVs.Add (v);
			return;
		}
		used [v] = true;
		int cnt = 0;
		List<int> poss = new List<int>();
		int i;
		// Candidates are the unused neighbours, collected once on entry.
		for (i = 0; i < mat.GetLength (0); i++) {
			if (mat [v, i] == 1 && used [i] == false) {
				cnt++;
				poss.Add (i);
			}
		}
		while (poss.Count > 0) {
			// Range with ints excludes the max, so each remaining candidate is equally likely.
			int r = UnityEngine.Random.Range (0, poss.Count);
			int toCompare = poss [r];
			poss.RemoveAt (r);
			dfs (toCompare, mat, used, foundVs);
			// A non-empty list means the exit was reached below, so this vertex joins the path and
			// the search stops.
			if (foundVs.Count > 0) {
				foundVs.Add(v);
				break;
			}
		}
	}
}
