/*
 * A UnityEvent whose listeners receive one int argument.
 */
using UnityEngine;
using UnityEngine.Events;
public class IntEvent : UnityEvent<int> {
	
}
