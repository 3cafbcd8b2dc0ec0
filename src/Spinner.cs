/*
 * Turns its object's z angle down by 360 degrees every timePeriod seconds in fixed steps, and
 * resets the angle to 0 when disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class Spinner : MonoBehaviour
{
    public float timePeriod;

    public Spinner()
    {
        this.timePeriod = 1;
    }
    
    public virtual void Start()
    {
    }
    
    public virtual void FixedUpdate()
    {
        float angle = transform.eulerAngles.z;
        // With timePeriod 1 and a 0.02 s fixed step, each step subtracts 7.2 degrees.
        angle = angle - Time.fixedDeltaTime * 360 / timePeriod;
        Vector3 angles = transform.eulerAngles;

        angles.z = angle;

        transform.eulerAngles = angles;
    }

    public virtual void OnDisable()
    {
        Vector3 angles = transform.eulerAngles;

        angles.z = 0;
        transform.eulerAngles = angles;
    }
}
