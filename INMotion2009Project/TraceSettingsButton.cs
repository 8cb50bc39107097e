using System;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Context menu command that opens the selected marker's trace settings as a modal dialog.
	/// </summary>
	public class TraceSettingsButton: InventorButton
	{
		#region TraceSettingsButton Constructors

		/// <summary>
		/// Constructor of TraceSettingsButton without icons.
		/// </summary>
		public TraceSettingsButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// TraceSettingsButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			try
			{
				m_motionSessionClass = GetMotionSessionClass();
				MarkerClass markerClass = m_motionSessionClass.GetMarkerClassFromBrowserNodeDefinition(m_motionSessionClass.GetSelectedNodeDefinition());
				// Modal, so the trace is set or cleared before the command returns. Any exception
				// is shown in a message box.
				ShowCommandDialogModal(new TraceSettingsCmdDlg(m_motionSessionClass, markerClass));
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		#endregion
	}
}
