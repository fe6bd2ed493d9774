using System;

namespace Beebyte.Obfuscator
{
	/// <summary>
	/// Skip .
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate)]
	public class SkipAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Beebyte.Obfuscator.SkipAttribute"/> class.
		/// </summary>
		public SkipAttribute()
		{
		}
	}
}
