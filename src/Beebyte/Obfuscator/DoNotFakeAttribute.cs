using System;

namespace Beebyte.Obfuscator
{
	/// <summary>
	/// Do not fake.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public class DoNotFakeAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Beebyte.Obfuscator.DoNotFakeAttribute"/> class.
		/// </summary>
		public DoNotFakeAttribute()
		{
		}
	}
}
