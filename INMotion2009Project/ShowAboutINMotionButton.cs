using System.Drawing;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Command-bar button that shows a fixed-size modal text box with the add-in version.
	/// </summary>
	public class ShowAboutINMotionButton: InventorButton
	{
		#region ShowAboutINMotionButton Constructors

		/// <summary>
		/// Constructor of ShowAboutINMotionButton without icons.
		/// </summary>
		public ShowAboutINMotionButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// ShowAboutINMotionButton button on the command bar
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			// This handler has no try/catch, so an exception from GetINMotionVersion is not
			// reported here.
			string aboutText = "IN-Motion 2009\r\nVersion " + GetINMotionVersion() + "\r\n\r\nMotion simulation of Autodesk Inventor assemblies.";
			ShowCommandDialogModal(new TextCmdDlg("About IN-Motion", aboutText, new Size(320, 140)));
		}
		#endregion
	}
}
