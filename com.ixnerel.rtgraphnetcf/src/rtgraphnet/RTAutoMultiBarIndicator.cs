using System.ComponentModel;

using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Summary description for RTAutoMultiBarIndicator.
	/// </summary>
	internal class  RTAutoMultiBarIndicator
	{
   
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Never called by the constructor, so components stays null.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		public RTAutoMultiBarIndicator()
		{
	  
		}
	}

}
