namespace XsandOs.Properties
{
	/// <summary>
	/// The form's background art; BackXO.png is a plain white placeholder.
	/// </summary>
	internal class Resources
	{
		internal static System.Drawing.Bitmap BackXO {
			get {
				return new System.Drawing.Bitmap(typeof(Resources), "BackXO.png");
			}
		}
	}
}
