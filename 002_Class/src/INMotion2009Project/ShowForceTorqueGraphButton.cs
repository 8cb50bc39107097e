using System;
using System.Windows.Forms;

using Inventor;

namespace INMotion2009Project
{
	public class ShowForceTorqueGraphButton: InventorButton
	{
		#region ShowForceTorqueGraphButton Constructors

		/// <summary>
		/// Constructor of ShowForceTorqueGraphButton without icons.
		/// </summary>
		public ShowForceTorqueGraphButton(string displayName, string internalName, CommandTypesEnum commandType,
			string clientId, string description, string tooltip, ButtonDisplayEnum buttonDisplayType)
			: base(displayName, internalName, commandType, clientId, description, tooltip, buttonDisplayType)
		{
		}
		#endregion

		#region ButtonDefinition_OnExecute Event Handler
		/// <summary>
		/// This function is executed when the user clicks on the 
		/// ShowForceTorqueGraphButton button on the context menu
		/// </summary>
		/// <param name="context">NameValueMap object that provides additional context information. 
		/// This argument is Nothing when called from the user interface.</param>
		protected override void ButtonDefinition_OnExecute(NameValueMap context)
		{
			try
			{
				m_motionSessionClass = GetMotionSessionClass();
				BrowserNodeDefinition browserNodeDefinition = m_motionSessionClass.GetSelectedNodeDefinition();
				GraphPlotDetailsClass graphPlotDetailsClass = null;
				switch (browserNodeDefinition.ToolTipText)
				{
					case "Rotation":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromRotationNodeDefinition(browserNodeDefinition).RotationClass.GetGraphPlotDetailsClass();
						break;
					case "Translation":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromTranslationNodeDefinition(browserNodeDefinition).TranslationClass.GetGraphPlotDetailsClass();
						break;
					case "Force":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromForceNodeDefinition(browserNodeDefinition).ForcePropertyClass.GetGraphPlotDetailsClass();
						break;
					case "Torque":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromTorqueNodeDefinition(browserNodeDefinition).TorquePropertyClass.GetGraphPlotDetailsClass();
						break;
					case "Linear Spring":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromLinearSpringNodeDefinition(browserNodeDefinition).LinearSpringPropertyClass.GetGraphPlotDetailsClass();
						break;
					case "Linear Damper":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromLinearDamperNodeDefinition(browserNodeDefinition).LinearDamperPropertyClass.GetGraphPlotDetailsClass();
						break;
					case "Rotary Spring":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromRotarySpringNodeDefinition(browserNodeDefinition).RotarySpringPropertyClass.GetGraphPlotDetailsClass();
						break;
					case "Rotary Damper":
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromRotaryDamperNodeDefinition(browserNodeDefinition).RotaryDamperPropertyClass.GetGraphPlotDetailsClass();
						break;
					default:
						graphPlotDetailsClass = m_motionSessionClass.GetConstraintClassFromNodeDefinition(browserNodeDefinition).GetGraphPlotDetailsClass();
						break;
				}
				if (m_motionSessionClass.SimulationFrameClassList.Count == 0)
				{
					MessageBox.Show("There is nothing to plot yet: please simulate first.", "IN-Motion", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				if (graphPlotDetailsClass.PlotCmdDlg != null && !graphPlotDetailsClass.PlotCmdDlg.IsDisposed)
				{
					graphPlotDetailsClass.PlotCmdDlg.Close();
				}
				graphPlotDetailsClass.PlotCmdDlg = graphPlotDetailsClass.CreatePlot(m_motionSessionClass.SimulationFrameClassList);
				ShowCommandDialog(graphPlotDetailsClass.PlotCmdDlg);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.ToString());
			}
		}
		#endregion
	}
}
