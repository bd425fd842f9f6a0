using UnityEngine;

/// <summary>
/// On a boss animation: gives the animator the controller that shows the boss hidden, or
/// revealed once the player has seen who the boss is (GeneralManager.isLordReveled). Used by
/// TileAnimBase.init in place of its own controllers.
/// </summary>
public class ReveledManager : MonoBehaviour
{
	public RuntimeAnimatorController hiddenController;
	public RuntimeAnimatorController revealedController;

	public void Execute()
	{
		Animator animator = GetComponent<Animator>();
		if (animator == null)
		{
			return;
		}

		RuntimeAnimatorController controller = GeneralManager.isLordReveled() ? revealedController : hiddenController;
		if (controller != null)
		{
			animator.runtimeAnimatorController = controller;
		}
	}
}
