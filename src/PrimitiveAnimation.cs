/*
 * Replays an Animator by deactivating and reactivating the object, and raises CompletedEvent after
 * HandleCompleted hides it again.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class PrimitiveAnimation : MonoBehaviour
{
	public UnityEvent CompletedEvent;

	private Animator m_animator;

	void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	public void DoAnimation()
	{
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	
	public void Cancel()
	{
		gameObject.SetActive(false);
	}

	public float Progress
	{
        get
        {
            // Keeps only the fraction of the current loop; a normalizedTime of 2.25 gives 0.25.
            return m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1;
        }
	}

	public void HandleCompleted()
	{
		gameObject.SetActive(false);
		CompletedEvent.Invoke();
	}
}
