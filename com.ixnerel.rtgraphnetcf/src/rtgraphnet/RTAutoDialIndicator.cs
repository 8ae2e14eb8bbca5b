/*
 * Declares an internal indicator class whose only state is a component container, created by
 * InitializeComponent.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnet
{
    class RTAutoDialIndicator {
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		public RTAutoDialIndicator() {
		}
	}
	
}
