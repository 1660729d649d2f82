/*
 * On entering the animator state, broadcasts em_eat through the actor's hierarchy.
 */
using UnityEngine;

public class start_eat : StateMachineBehaviour {
	public GameObject actor;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		actor.BroadcastMessage("em_eat");
	}
}
