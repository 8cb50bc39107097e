using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Command-bar button that shows the help text in a modal dialog.
	/// </summary>
	public class ShowINMotionHelpButton: InventorButton
	{
		#region ShowINMotionHelpButton Constructors

		/// <summary>
		/// Constructor of ShowINMotionHelpButton without icons.
		/// </summary>
		public ShowINMotionHelpButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// ShowINMotionHelpButton button on the command bar
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			try
			{
				//The help that ships beside the add-in.
				string helpFile = Path.Combine(Path.GetDirectoryName(typeof(ShowINMotionHelpButton).Assembly.Location), "INMotionHelp.txt");
				// The file is read on every click, so editing the text changes the help without a
				// rebuild. A missing file throws here and is reported by the catch below.
				ShowCommandDialogModal(new TextCmdDlg("IN-Motion Help", File.ReadAllText(helpFile), new Size(560, 480)));
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		#endregion
	}
}
