 /*
  * Connection drawing style: Bezier curve (0) or straight line (1).
  */
 namespace NodeEditorFramework
{
	public enum ConnectionDrawMethod { Bezier = 0, StraightLine = 1 }
}
