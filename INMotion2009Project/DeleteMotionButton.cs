using Inventor;

namespace INMotion2009Project
{
	public class DeleteMotionButton: InventorButton
	{
		#region DeleteMotionButton Constructors

		/// <summary>
		/// Constructor of DeleteMotionButton without icons.
		/// </summary>
		public DeleteMotionButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// DeleteMotionButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			// The session is looked up for the active document on every click, not taken from an
			// earlier run.
			m_motionSessionClass = GetMotionSessionClass();

			BrowserNodeDefinition browserNodeDefinition = m_motionSessionClass.GetSelectedNodeDefinition();

			ConstraintClass constraintClass = null;

			// The tooltip text tells a rotation node from a translation node. Any other selected
			// node leaves the joint untouched.
			if (browserNodeDefinition.ToolTipText == "Rotation")
			{
				constraintClass = m_motionSessionClass.GetConstraintClassFromRotationNodeDefinition(browserNodeDefinition);
				// The browser node is deleted before the motion is dropped, because the node is
				// reached through the motion object.
				m_motionSessionClass.DeleteBrowserNode(constraintClass.RotationClass.BrowserNode);
				constraintClass.RotationClass = null;
			}
			else if (browserNodeDefinition.ToolTipText == "Translation")
			{
				constraintClass = m_motionSessionClass.GetConstraintClassFromTranslationNodeDefinition(browserNodeDefinition);
				m_motionSessionClass.DeleteBrowserNode(constraintClass.TranslationClass.BrowserNode);
				constraintClass.TranslationClass = null;
			}
		}
		#endregion
	}
}
