using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// Force build interface
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
		/// <summary>
		/// Uses the specified sprite collection. Return true if it uses it.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);

		/// <summary>
		/// Force rebuild the attached component.
		/// </summary>
		void ForceBuild();
	}
}
