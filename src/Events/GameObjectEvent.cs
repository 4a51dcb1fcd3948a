/*
 * A serializable UnityEvent with one GameObject argument, editable in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Fenratro.Events
{
	[Serializable]
	public class GameObjectEvent : UnityEvent<GameObject>
	{
	}
}
