using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Context-menu command that switches Z rotation on or off for the joint of the selected
	/// browser node.
	/// </summary>
	public class AllowZRotationButton: InventorButton
	{
		#region AllowZRotationButton Constructors

		/// <summary>
		/// Constructor of AllowZRotationButton without icons.
		/// </summary>
		public AllowZRotationButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// AllowZRotationButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			m_motionSessionClass = GetMotionSessionClass();

			// The constraint is looked up from the selected node on every click, not kept from an
			// earlier click.
			ConstraintClass constraintClass = m_motionSessionClass.GetConstraintClassFromNodeDefinition(m_motionSessionClass.GetSelectedNodeDefinition());

			// Each click inverts the flag, so a second click restores the earlier state.
			constraintClass.AllowZRotation = !constraintClass.AllowZRotation;

			// The flag is read after the toggle, so the message reports the new state.
			MessageBox.Show("Z rotation is " + (constraintClass.AllowZRotation ? "allowed" : "not allowed") + " on " + constraintClass.JointName + ".", "IN-Motion", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		#endregion
	}
}
