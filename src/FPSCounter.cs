/*
 * Frame-rate sampler whose static result any code can read.
 */
using UnityEngine;

// 1초마다 지난 1초의 프레임 수를 _gFramesPerSec에 적는다
public class FPSCounter : MonoBehaviour
{
    public static int _gFramesPerSec;

    private int _frames;
    private float _time;

    void Update()
    {
        _frames++;
        _time += Time.unscaledDeltaTime;
        if (_time >= 1f)
        {
            _gFramesPerSec = _frames;
            _frames = 0;
            // Subtracting instead of zeroing keeps the overshoot, so the one-second windows don't
            // drift.
            _time -= 1f;
        }
    }
}
