using System;

namespace Beebyte.Obfuscator
{
	/// <summary>
	/// Obfuscate literals.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ObfuscateLiteralsAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Beebyte.Obfuscator.ObfuscateLiteralsAttribute"/> class.
		/// </summary>
		public ObfuscateLiteralsAttribute()
		{
		}
	}
}
