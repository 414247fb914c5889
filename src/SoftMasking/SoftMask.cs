using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking {
	/// <summary>
	/// Contains masking information for specified canvas.
	/// </summary>
	public interface ISoftMask {
		/// <summary>
		/// isAlive and isMaskingEnabled are separate flags, so a mask that is still alive can have
		/// masking turned off.
		/// </summary>
		bool isAlive { get; }
		bool isMaskingEnabled { get; }
		Material GetReplacement (Material original);
		void ReleaseReplacement (Material replacement);
		void UpdateTransformChildren (Transform transform);
	}

	/// <summary>
	/// Interface that allows custom material replacement scripts for SoftMask.
	/// </summary>
	public interface IMaterialReplacer {
		/// <summary>Order; lower numbers are replaced first.</summary>
		int order { get; }
		/// <summary>Returns replacement for provided material, or null.</summary>
		Material Replace (Material material);
	}
}
