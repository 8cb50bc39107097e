using Inventor;

namespace INMotion2009Project
{
	public class DeletePlotButton: InventorButton
	{
		#region DeletePlotButton Constructors

		/// <summary>
		/// Constructor of DeletePlotButton without icons.
		/// </summary>
		public DeletePlotButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// DeletePlotButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			m_motionSessionClass = GetMotionSessionClass();

			// The selected browser node is taken to be a marker's node.
			MarkerClass markerClass = m_motionSessionClass.GetMarkerClassFromBrowserNodeDefinition(m_motionSessionClass.GetSelectedNodeDefinition());

			// Only an open dialog is closed. A null or already disposed dialog is skipped.
			if (markerClass.PlotCmdDlg != null && !markerClass.PlotCmdDlg.IsDisposed)
			{
				markerClass.PlotCmdDlg.Close();
			}
			// The reference is cleared in every case, so afterwards the marker holds no plot
			// dialog.
			markerClass.PlotCmdDlg = null;
		}
		#endregion
	}
}
