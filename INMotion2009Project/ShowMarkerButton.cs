using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Context menu command that shows the marker of the selected browser node.
	/// </summary>
	public class ShowMarkerButton: InventorButton
	{
		#region ShowMarkerButton Constructors

		/// <summary>
		/// Constructor of ShowMarkerButton without icons.
		/// </summary>
		public ShowMarkerButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// ShowMarkerButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			// The session is fetched again on every click rather than kept from an earlier one,
			// and the selected node is read at the moment of the click.
			m_motionSessionClass = GetMotionSessionClass();
			m_motionSessionClass.ShowSelectedMarker(m_motionSessionClass.GetSelectedNodeDefinition());
		}
		#endregion
	}
}
