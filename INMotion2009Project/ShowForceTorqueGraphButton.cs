/*
 * Plots results of the last simulation for a constraint or one of its motion or force items. The
 * selected browser node's tooltip picks whose plot details are used. When frames exist, any plot
 * window still open for that item is closed, and a new one is built from all frames and shown
 * without blocking.
 */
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
				ConstraintClass constraintClass = GetConstraintClassOfSelectedNode();
				GraphPlotDetailsClass graphPlotDetailsClass = null;
				// The tooltip text tells the kinds of sub-node apart. Each known label maps to the
				// matching property of the constraint, and any other text, such as that of the
				// constraint's own node, falls to the constraint's own plot details.
				switch (m_motionSessionClass.GetSelectedNodeDefinition().ToolTipText)
				{
					case "Rotation": graphPlotDetailsClass = constraintClass.RotationClass.GetGraphPlotDetailsClass(); break;
					case "Translation": graphPlotDetailsClass = constraintClass.TranslationClass.GetGraphPlotDetailsClass(); break;
					case "Force": graphPlotDetailsClass = constraintClass.ForcePropertyClass.GetGraphPlotDetailsClass(); break;
					case "Torque": graphPlotDetailsClass = constraintClass.TorquePropertyClass.GetGraphPlotDetailsClass(); break;
					case "Linear Spring": graphPlotDetailsClass = constraintClass.LinearSpringPropertyClass.GetGraphPlotDetailsClass(); break;
					case "Linear Damper": graphPlotDetailsClass = constraintClass.LinearDamperPropertyClass.GetGraphPlotDetailsClass(); break;
					case "Rotary Spring": graphPlotDetailsClass = constraintClass.RotarySpringPropertyClass.GetGraphPlotDetailsClass(); break;
					case "Rotary Damper": graphPlotDetailsClass = constraintClass.RotaryDamperPropertyClass.GetGraphPlotDetailsClass(); break;
					default: graphPlotDetailsClass = constraintClass.GetGraphPlotDetailsClass(); break;
				}
				// An empty frame list means no simulation has run, so the user is told and nothing
				// is closed or created.
				if (m_motionSessionClass.SimulationFrameClassList.Count == 0)
				{
					MessageBox.Show("There is nothing to plot yet: please simulate first.", "IN-Motion", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				// Each item keeps at most one live plot: an older window that is still open is
				// closed before it is replaced, while a disposed one is simply overwritten.
				if (graphPlotDetailsClass.PlotCmdDlg != null && !graphPlotDetailsClass.PlotCmdDlg.IsDisposed)
				{
					graphPlotDetailsClass.PlotCmdDlg.Close();
				}
				// Storing the new window on the details object is what lets the next click find
				// and close it.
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
