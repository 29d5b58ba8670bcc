/*
 * Shows a frames-per-second readout in the TextMeshProUGUI on the same GameObject. Each frame it
 * stores Unity's smoothed frame rate in a 100-slot ring and displays the rounded-up average.
 */
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Debugging
{
    public class FPSCounter : MonoBehaviour
    {
        private int _currentFPS;
        private float[] _fpsValue;
        private TextMeshProUGUI _text;
        
        private const int ValuesSize = 100;
        private int _currentPsoition;

        private TextMeshProUGUI Text
        {
            get
            {
                if (_text == null)
                {
                    _text = GetComponent<TextMeshProUGUI>();
                }
                return _text;
            }
        }


        private float FPS
        {
            // At a smoothed frame time of 0.016 s this gives 62.5.
            get { return 1.0f / Time.smoothDeltaTime; }
        }

        private void UpdateFPS()
        {
            var fps = FPS;
            
            if (_fpsValue == null)
            {
                // The first sample fills all 100 slots, so the average starts at the current rate
                // instead of being pulled toward zero by empty slots.
                _fpsValue = new float[ValuesSize];
                for (int i = 0; i < ValuesSize; i++)
                {
                    _fpsValue[i] = fps;
                }
            }

            // Position 137 writes slot 37, replacing the oldest sample.
            var currenPoint = _currentPsoition % ValuesSize;
            _fpsValue[currenPoint] = fps;

            _currentPsoition += 1;
            float total = 0;
            for (int i = 0; i < ValuesSize; i++)
            {
                total += _fpsValue[i];
            }
            
            // This rounds up: a total of 5950 over 100 slots gives 59.5, which shows as 60.
            _currentFPS = Mathf.CeilToInt(total / ValuesSize);
        }
        
        private void Update()
        {
            UpdateFPS();
            // The "00" format pads to two digits, so 7 shows as "07"; three-digit rates print in
            // full.
            Text.text = "FPS: " + _currentFPS.ToString("00");
        }
    }

}
