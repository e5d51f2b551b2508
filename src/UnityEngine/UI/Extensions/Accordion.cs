/*
 * Stores a transition mode and a transition duration as serialized settings on a component that
 * Unity forces to carry a vertical layout group, content size fitter and toggle group.
 */
namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
	[AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
	public class Accordion : MonoBehaviour
	{
		public enum Transition
		{
			Instant,
			Tween,
		}

		[SerializeField]
		private Transition m_Transition;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

		[SerializeField]
		private float m_TransitionDuration = 0.3f;

		public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
	}
}
