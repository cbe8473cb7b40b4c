/*
 * Keeps its object active only when multi-touch input is off.
 */
using UnityEngine;

public class DesktopEnabler : MonoBehaviour
{
public DesktopEnabler(){
}
 
void Start () {
    gameObject.active = !Input.multiTouchEnabled;
}

void OnEnable () {
    Start();
}
}
