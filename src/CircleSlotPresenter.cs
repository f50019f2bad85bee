/*
 * Start and Update are empty, so this component adds no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleSlotPresenter : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update () {
		
	}
}
