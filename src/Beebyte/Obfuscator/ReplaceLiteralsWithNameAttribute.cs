using System;

namespace Beebyte.Obfuscator
{
	/// <summary>
	/// Replaces literal with member name for SetAttribute/GetAttribute/GetAttribute type calls.
	/// e.g. obj.SetAttribute ("name", value);  =>  obj.SetAttribute ("xF4Ja9x", value);
	///
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
	public class ReplaceLiteralsWithNameAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Beebyte.Obfuscator.ReplaceLiteralsWithNameAttribute"/> class.
		/// </summary>
		public ReplaceLiteralsWithNameAttribute()
		{
		}
	}
}
