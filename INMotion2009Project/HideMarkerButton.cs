using Inventor;

namespace INMotion2009Project
{
	public class HideMarkerButton: InventorButton
	{
		#region HideMarkerButton Constructors

		/// <summary>
		/// Constructor of HideMarkerButton without icons.
		/// </summary>
		public HideMarkerButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// HideMarkerButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			// The session of the active document is looked up again on every click.
			m_motionSessionClass = GetMotionSessionClass();
			// The selected node definition is passed on unchanged, and the session works out which
			// marker it belongs to.
			m_motionSessionClass.HideSelectedMarker(m_motionSessionClass.GetSelectedNodeDefinition());
		}
		#endregion
	}
}
