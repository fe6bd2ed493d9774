using System;

namespace Beebyte.Obfuscator
{
	/// <summary>
	/// Rename.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Delegate)]
	public class RenameAttribute : System.Attribute
	{
		/// <summary>
		/// Set only by the public constructor and never changed afterwards.
		/// </summary>
		private readonly string target;

		/// <summary>
		/// Initializes a new instance of the <see cref="Beebyte.Obfuscator.RenameAttribute"/> class.
		/// </summary>
		/// <param name="target">Target.</param>
		public RenameAttribute(string target)
		{
			this.target = target;
		}

		/// <summary>
		/// Gets the target.
		/// </summary>
		/// <returns>The target.</returns>
		public string GetTarget()
		{
			return target;
		}

		/// <summary>
		/// Private, so [Rename] must always be given a target name; a bare [Rename] will not
		/// compile.
		/// </summary>
		private RenameAttribute()
		{
			//For disable warning
		}
	}
}
