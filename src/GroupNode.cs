using System;
using System.Windows.Forms;

namespace DalsaLix
{
	/// <summary>
	/// A node of the groups tree: one product group and its code.
	/// </summary>
	public class GroupNode : TreeNode
	{
		public int Code;

		public GroupNode(int code, string text) : base(text)
		{
			Code = code;
		}
	}
}
