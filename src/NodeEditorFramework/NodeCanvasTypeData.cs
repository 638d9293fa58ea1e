/*
 * Describes a canvas type: display string, window title, default file name, save message and the
 * canvas System.Type.
 */
namespace NodeEditorFramework
{
	public struct NodeCanvasTypeData
	{
		public string DisplayString;
		public string WindowTitle;
		public string DefaultFileName;
		public string SaveFileMessage;
		public System.Type CanvasType;
	}
}
