/*
 * Removes a dynamic property (force, torque, linear or rotary spring, or linear or rotary damper)
 * from a constraint when the ribbon command runs. The handler gets the motion session and asks it
 * for the selected browser node definition. It picks the property kind by an exact match of the
 * node's tooltip text against six fixed labels. It then finds the owning constraint through the
 * matching session lookup, deletes that property's browser node, and clears the property on the
 * constraint. A tooltip matching none of the labels leaves everything unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	/// <summary>
	/// Adds no state of its own: both constructors pass their arguments straight to InventorButton,
	/// and only the execute handler is overridden.
	/// </summary>
	public class DeleteDynamicPropertyButton: InventorButton
	{
		#region DeleteDynamicPropertyButton Constructors

		/// <summary>
		/// Constructor of DeleteDynamicPropertyButton with standard and large icons.
		/// </summary>
		public DeleteDynamicPropertyButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, 
			System.Drawing.Icon standardIcon, System.Drawing.Icon largeIcon, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, standardIcon, largeIcon, buttonDisplayType)
		{		
		}


		/// <summary>
		/// Constructor of DeleteDynamicPropertyButton without icons.
		/// </summary>
		public DeleteDynamicPropertyButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{		
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// DeleteDynamicPropertyButton button on the ribbon panel
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			// The session is fetched again on every click, so the calls below use the session
			// current at that moment.
			m_motionSessionClass = GetMotionSessionClass();

			BrowserNodeDefinition browserNodeDefinition = m_motionSessionClass.GetSelectedNodeDefinition();

			ConstraintClass constraintClass = null; 

			// This is a case-sensitive, exact string comparison, so a tooltip of "force" or "Force
			// " matches no branch.
			if (browserNodeDefinition.ToolTipText == "Force")
			{
				constraintClass = m_motionSessionClass.GetConstraintClassFromForceNodeDefinition(browserNodeDefinition);
				// The node is reached through the property object, so it must be deleted before
				// the property is cleared; in the reverse order it could no longer be reached.
				m_motionSessionClass.DeleteBrowserNode(constraintClass.ForcePropertyClass.BrowserNode);
				// Nulling the property detaches it from the constraint once its browser node is
				// gone.
				constraintClass.ForcePropertyClass = null;
			}
			else if (browserNodeDefinition.ToolTipText == "Torque")
			{
				constraintClass = m_motionSessionClass.GetConstraintClassFromTorqueNodeDefinition(browserNodeDefinition);
				m_motionSessionClass.DeleteBrowserNode(constraintClass.TorquePropertyClass.BrowserNode);
				constraintClass.TorquePropertyClass = null;
			}
			else if (browserNodeDefinition.ToolTipText == "Linear Spring")
			{
				constraintClass = m_motionSessionClass.GetConstraintClassFromLinearSpringNodeDefinition(browserNodeDefinition);
				m_motionSessionClass.DeleteBrowserNode(constraintClass.LinearSpringPropertyClass.BrowserNode);
				constraintClass.LinearSpringPropertyClass = null;
			}
			else if (browserNodeDefinition.ToolTipText == "Linear Damper")
			{
				constraintClass = m_motionSessionClass.GetConstraintClassFromLinearDamperNodeDefinition(browserNodeDefinition);
				m_motionSessionClass.DeleteBrowserNode(constraintClass.LinearDamperPropertyClass.BrowserNode);
				constraintClass.LinearDamperPropertyClass = null;
			}
			else if (browserNodeDefinition.ToolTipText == "Rotary Spring")
			{
				// This branch uses the same order of steps as the ones above: find the constraint,
				// delete the node, then clear the property.
				constraintClass = m_motionSessionClass.GetConstraintClassFromRotarySpringNodeDefinition(browserNodeDefinition);
				m_motionSessionClass.DeleteBrowserNode(constraintClass.RotarySpringPropertyClass.BrowserNode);
				constraintClass.RotarySpringPropertyClass = null;
			}
			else if (browserNodeDefinition.ToolTipText == "Rotary Damper")
			{
				constraintClass = m_motionSessionClass.GetConstraintClassFromRotaryDamperNodeDefinition(browserNodeDefinition);
				m_motionSessionClass.DeleteBrowserNode(constraintClass.RotaryDamperPropertyClass.BrowserNode);
				constraintClass.RotaryDamperPropertyClass = null;
			}
		}
		#endregion
	}
}
