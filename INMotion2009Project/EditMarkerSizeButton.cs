using System;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	public class EditMarkerSizeButton: InventorButton
	{
		#region EditMarkerSizeButton Constructors

		/// <summary>
		/// Constructor of EditMarkerSizeButton without icons.
		/// </summary>
		public EditMarkerSizeButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// EditMarkerSizeButton button on the command bar
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			// Any failure while opening the dialog is shown as the exception text instead of
			// passing back to Inventor.
			try
			{
				m_motionSessionClass = GetMotionSessionClass();
				// The dialog is modal, so the handler returns only after it closes.
				ShowCommandDialogModal(new MarkerSizeCmdDlg(m_motionSessionClass));
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		#endregion
	}
}
