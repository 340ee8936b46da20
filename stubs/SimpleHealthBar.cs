// Stand-in for the Simple Health Bar asset (not to be had here): it keeps the filled fraction that
// the screen shows.
using UnityEngine;

public class SimpleHealthBar : MonoBehaviour
{
    public float Fill { get; private set; } = 1;

    public void UpdateBar(float currentValue, float maxValue)
    {
        Fill = System.Math.Clamp(currentValue / maxValue, 0, 1);
    }
}
