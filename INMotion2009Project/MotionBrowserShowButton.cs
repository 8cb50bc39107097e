using Inventor;

namespace INMotion2009Project
{
	public class MotionBrowserShowButton: InventorButton
	{
		#region MotionBrowserShowButton Constructors

		/// <summary>
		/// Constructor of MotionBrowserShowButton without icons.
		/// </summary>
		public MotionBrowserShowButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// MotionBrowserShowButton button on the command bar
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			// The session is looked up on every click and kept in the inherited field, rather than
			// being fixed when the button is built.
			m_motionSessionClass = GetMotionSessionClass();
			// INMotionBrowserPane stays null until UpdateMotionBrowser has run for the session, so
			// the pane has to be built before this command can bring it to the front.
			m_motionSessionClass.INMotionBrowserPane.Activate();
		}
		#endregion
	}
}
