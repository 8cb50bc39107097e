using System;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Context-menu command that opens the motion dialog, modally, for the selected constraint. The
	/// false argument marks it as translation.
	/// </summary>
	public class SetTranslationButton: InventorButton
	{
		#region SetTranslationButton Constructors

		/// <summary>
		/// Constructor of SetTranslationButton without icons.
		/// </summary>
		public SetTranslationButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// SetTranslationButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			try
			{
				// The session is fetched again on each click.
				m_motionSessionClass = GetMotionSessionClass();
				ConstraintClass constraintClass = GetConstraintClassOfSelectedNode();
				ShowCommandDialogModal(new MotionCmdDlg(m_motionSessionClass, constraintClass, false));
			}
			catch (Exception e)
			{
				// Errors are shown to the user instead of escaping the handler.
				MessageBox.Show(e.ToString());
			}
		}
		#endregion
	}
}
