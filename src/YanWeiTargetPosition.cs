/*
 * Keeps one shape's world points and their PointAndLine-local copies. Each added point makes
 * YanWeiManager spawn a point object and, from the second point on, a line back to the previous
 * point. End draws the closing line from the last point to the first. Clean empties the lists and
 * destroys the objects in lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class YanWeiTargetPosition
{
	public bool CanMove { get; private set; }
	public List<Vector3> TargetPositions = new List<Vector3>();
	public List<Vector3> TargetLoacalPos = new List<Vector3>();
	public List<GameObject> lines = new List<GameObject>();
	
	public void AddTargetPosition(Vector3 position)
	{
        TargetPositions.Add(position);
		// The count after the add is the point's 1-based index, so the first point is TargetPos01.
		UnitySingleton<YanWeiManager>.Instance.CreateTargetPos(position, TargetPositions.Count, ref TargetLoacalPos);

        if (TargetPositions.Count > 1)
		{
			// Lines use the local copies. Adding the fourth point draws TargetLine03 from point 3
			// to point 4.
			float lineLenght = Vector3.Distance(TargetLoacalPos[TargetLoacalPos.Count - 2], TargetLoacalPos[TargetLoacalPos.Count - 1]);

			UnitySingleton<YanWeiManager>.Instance.CreateTargetLine(TargetLoacalPos[TargetLoacalPos.Count - 2], TargetLoacalPos[TargetLoacalPos.Count - 1], TargetPositions.Count - 1, lineLenght);
			UnitySingleton<YanWeiManager>.Instance.CreateTargetLine(TargetLoacalPos[TargetLoacalPos.Count - 2], TargetLoacalPos[TargetLoacalPos.Count - 1], TargetPositions.Count - 1, ref lines);			
		}		
	}

	public void End()
	{
		// A closing line needs at least two points.
		if (TargetPositions.Count < 2)
		{
			return;
		}
		
		// With 8 points the closing line is TargetLine08, running from point 8 back to point 1;
		// its length is measured in x and y only.
		float lineLenght = Vector2.Distance(TargetLoacalPos[0], TargetLoacalPos[TargetLoacalPos.Count - 1]);
		UnitySingleton<YanWeiManager>.Instance.CreateTargetLine(TargetLoacalPos[0], TargetLoacalPos[TargetLoacalPos.Count - 1], TargetPositions.Count, lineLenght);
		UnitySingleton<YanWeiManager>.Instance.CreateTargetLine(TargetLoacalPos[0], TargetLoacalPos[TargetLoacalPos.Count - 1], TargetPositions.Count, ref lines);
	}

	public void Clean()
	{
		CanMove = false;
		TargetPositions.Clear();
		TargetLoacalPos.Clear();
		for (int i = 0; i < lines.Count; i++)
		{
			GameObject.Destroy(lines[i]);
		}
		lines.Clear();
    }
}
