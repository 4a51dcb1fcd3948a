/*
 * Marks a UI element as a navigation node with an explicit neighbour in each of four directions,
 * and passes pointer enter, exit and click to public callbacks that the owner assigns. Enabling
 * the component makes its Graphic a raycast target so pointer events can reach it, and disabling
 * it turns that off again.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Fenratro.Controller
{
	[Serializable]
	public class InputNavigation : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler
	{
		[Flags]
		public enum Mode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			/// <summary>
			/// Automatic is 3, the same value as Horizontal combined with Vertical.
			/// </summary>
			Automatic = 3,
			Explicit = 4
		}

		/// <summary>
		/// Keeps values serialized under the older field names when assets load.
		/// </summary>
		[FormerlySerializedAs("mode")]
		[SerializeField]
		private Mode m_Mode = Mode.Automatic;

		[FormerlySerializedAs("selectOnUp")]
		[SerializeField]
		private InputNavigation m_SelectOnUp;

		[FormerlySerializedAs("selectOnDown")]
		[SerializeField]
		private InputNavigation m_SelectOnDown;

		[FormerlySerializedAs("selectOnLeft")]
		[SerializeField]
		private InputNavigation m_SelectOnLeft;

		[FormerlySerializedAs("selectOnRight")]
		[SerializeField]
		private InputNavigation m_SelectOnRight;

		public Mode mode
		{
			get
			{
				return m_Mode;
			}
			set
			{
				m_Mode = value;
			}
		}

		public InputNavigation selectOnUp
		{
			get
			{
				return m_SelectOnUp;
			}
			set
			{
				m_SelectOnUp = value;
			}
		}

		public InputNavigation selectOnDown
		{
			get
			{
				return m_SelectOnDown;
			}
			set
			{
				m_SelectOnDown = value;
			}
		}

		public InputNavigation selectOnLeft
		{
			get
			{
				return m_SelectOnLeft;
			}
			set
			{
				m_SelectOnLeft = value;
			}
		}

		public InputNavigation selectOnRight
		{
			get
			{
				return m_SelectOnRight;
			}
			set
			{
				m_SelectOnRight = value;
			}
		}

		/// <summary>
		/// Receives true on pointer enter and false on pointer exit, along with the node.
		/// </summary>
		public Action<InputNavigation, bool> OnMouseSelect;

		public Action<InputNavigation> OnMouseClick;

		public void OnPointerEnter(PointerEventData eventData)
		{
			OnMouseSelect?.Invoke(this, true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			OnMouseSelect?.Invoke(this, false);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnMouseClick?.Invoke(this);
		}

		private void OnEnable()
		{
			// The Graphic is looked up once and kept; if the object has none, raycasts stay as
			// they were.
			if (graphic == null)
			{
				graphic = GetComponent<Graphic>();
			}
			if (graphic != null)
			{
				graphic.raycastTarget = true;
			}
		}

		private void OnDisable()
		{
			if (graphic != null)
			{
				graphic.raycastTarget = false;
			}
		}

		private Graphic graphic;
	}
}
