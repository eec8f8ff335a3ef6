// Stand-in for Unity's UI Slider: a value kept within [0, maxValue], reporting changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                // Unity clamps to its settable minValue rather than to 0.
                float v = Math.Clamp(value, 0f, maxValue);
                if (v == m_Value)
                    return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
