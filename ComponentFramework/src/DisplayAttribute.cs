using System;

namespace ComponentFramework
{
	/// <summary>
	/// Gives an enum member the label it is shown with.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DisplayAttribute : Attribute
	{
		public string Description { get; set; }
	}
}
