/*
 * Hands its targets to the AI logic when playing against the AI, or else destroys itself.
 */
using UnityEngine;

public class TargetsAI : MonoBehaviour
{
	public Target[] targets;

	void Awake()
	{
		if(!MenuControllerGenerator.controller){return;}

		if(!MenuControllerGenerator.controller.playWithAI)
		{
			Destroy(gameObject);
			return;
		}
		ServerController.logicAI.targetsAI = this;
	}
}
