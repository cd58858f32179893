/*
 * During the animator's IK pass, pins each assigned hand's position and rotation to its target at
 * full weight while ikActive is set, and sets both hands' weights to zero otherwise so the
 * animation alone drives them.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class IKControl : MonoBehaviour {
	
	protected Animator animator;
	
	public bool ikActive = false;
	public Transform rightHandObj = null;
	public Transform LeftHandObj = null;
	public Transform lookObj = null;
	

	void Start () 
	{
		animator = GetComponent<Animator>();
	}
	

	/// <summary>
	/// Unity calls this only when IK Pass is enabled on an Animator layer; an unassigned target
	/// leaves that hand's weights as they were.
	/// </summary>
	void OnAnimatorIK()
	{
		if(animator) {
			
			if (ikActive) 
			{
				
				if(rightHandObj != null) 
				{
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand,1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand,1);
					animator.SetIKPosition(AvatarIKGoal.RightHand,rightHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand,rightHandObj.rotation);
				}
				if(LeftHandObj != null) 
				{
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,1);
					animator.SetIKPosition(AvatarIKGoal.LeftHand,LeftHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand,LeftHandObj.rotation);
				}        
				
			}
			else 
			{            
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand,0); 
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,0); 
			}
		}
	}    
}
