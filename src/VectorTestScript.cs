/*
 * Draws Scene-view debug rays for one of two modes toggled in the inspector, with TestMode1
 * checked first. Mode 1 rotates inputVector by integer Euler angles and draws it with its cross
 * product against up. Mode 2 draws direction from startPoint and logs its normalized components
 * and magnitude.
 */
using UnityEngine;

public class VectorTestScript : MonoBehaviour
{
    private bool testModeOn;
    public bool TestMode1;
    public bool TestMode2;
    public Vector3 inputVector;
    public int angleX;
    public int angleY;
    public int angleZ;
    public Vector3 startPoint;
    public Vector3 direction;
    public bool TestModeOn { get { return TestMode1 || TestMode2; } }

    private Vector3 changedVector;
    private Vector3 outputVector;

    /// <summary>
    /// Angles last applied, so the rotation is recomputed only when an inspector value changes.
    /// </summary>
    private int lastAngleX;
    private int lastAngleY;
    private int lastAngleZ;

    // Use this for initialization
    void Start()
    {
        if (TestMode1)
        {
            changedVector = inputVector;
            outputVector = inputVector;
            lastAngleX = angleX;
            lastAngleY = angleY;
            lastAngleZ = angleZ;
        }
        else if (TestMode2)
        {
        }
    }
	
	// Update is called once per frame
	void Update ()
	{
	    if (TestMode1)
	    {
            // A new input vector resets the angles to zero, so outputVector starts equal to the
            // new input.
            if (inputVector != changedVector)
            {
                changedVector = inputVector;
                outputVector = inputVector;
                angleX = 0;
                angleY = 0;
                angleZ = 0;
            }
            if (lastAngleX != angleX || lastAngleY != angleY || lastAngleZ != angleZ)
            {
                lastAngleX = angleX;
                lastAngleY = angleY;
                lastAngleZ = angleZ;
                // Rotates the original inputVector rather than the previous output, so angles are
                // absolute, not cumulative.
                outputVector = Quaternion.Euler(lastAngleX, lastAngleY, lastAngleZ) * inputVector;
            }

            // Perpendicular to both vectors; it is zero when outputVector is parallel to up, so
            // the red ray vanishes.
            Vector3 normal = Vector3.Cross(outputVector, Vector3.up);

            Debug.DrawRay(Vector3.zero, outputVector * 10.0f, Color.green, 0.1f);
            Debug.DrawRay(Vector3.zero, normal * 10.0f, Color.red, 0.1f);
	    }
	    else if (TestMode2)
	    {
            Debug.DrawLine(startPoint, startPoint + direction, Color.green);
            // The blue ray has a fixed length whatever direction's magnitude is; a zero direction
            // normalizes to zero and draws nothing.
            Debug.DrawRay(startPoint, direction.normalized * 10.6158514f, Color.blue);
            Debug.Log("Normalized: " + direction.normalized.x + ", " + direction.normalized.y + ", " + direction.normalized.z
                + ", Magnitude: " + direction.magnitude);
	    }
	}
}
