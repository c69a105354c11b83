/*
 * Every frame, stretches a bar object between two endpoint objects and draws a cubic Bézier
 * through a LineRenderer from start to end. The curve's two control points come from objects C2
 * and C1, shifted downward so the line sags. TweenControls and DrawRodLine both read the same
 * endpoint positions each frame.
 */
using UnityEngine;

public class RodLineScript : MonoBehaviour
{
    public GameObject StartPoint;
    public GameObject EndPoint;
    public GameObject Squarelol;
    public GameObject C1;
    public GameObject C2;

    /// <summary>
    /// Number of segments in the curve; the LineRenderer gets precision + 1 points, so t runs from
    /// 0 to 1 inclusive.
    /// </summary>
    public int precision = 100;
    public float pull = 1f;

    void Start()
    {
        Application.targetFrameRate = 60;
    }

    void Update()
    {
        TweenControls();
        DrawRodLine();
    }

    void TweenControls()
    {
        Vector2 start = StartPoint.transform.position;
        Vector2 end = EndPoint.transform.position;
        Transform square = Squarelol.transform;
        square.position = (start + end) / 2f;
        // Atan2 gives the start-to-end angle in radians, and the factor 180/π turns it into
        // degrees; for example, an end directly above the start gives 90°.
        square.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(end.y - start.y, end.x - start.x) * 180f / Mathf.PI);
        // Local x scale equals the endpoint distance, and thickness is fixed at 0.2.
        square.localScale = new Vector3(Vector2.Distance(start, end), 0.2f);
    }

    void DrawRodLine()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        line.positionCount = precision + 1;
        // The sag is multiplied by the length below, so longer rods droop more; with pull 1 and
        // length 4, each control point drops 0.2.
        Vector3 sag = new Vector3(0f, -0.05f, 0f) * pull;
        Vector2 start = StartPoint.transform.position;
        Vector2 end = EndPoint.transform.position;
        float length = Vector3.Distance(start, end);
        Vector2 control2 = C2.transform.position + sag * length;
        Vector2 control1 = C1.transform.position + sag * length;
        Vector3[] points = new Vector3[precision + 1];
        for(int i = 0; i <= precision; i++){
            // C2 goes in as p1, the control nearer the start, and C1 as p2, the one nearer the
            // end.
            points[i] = GetPoint((float)i / (float)precision, start, control2, control1, end);
            points[i].z = 0f;
        }
        line.SetPositions(points);
    }

    Vector2 GetPoint(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        // Evaluates the Bézier in polynomial form a·t³ + b·t² + c·t + p0; at t = 0 this gives p0,
        // and at t = 1, a + b + c + p0 equals p3.
        float cx = 3f * (p1.x - p0.x);
        float cy = 3f * (p1.y - p0.y);
        float bx = 3f * (p2.x - p1.x) - cx;
        float by = 3f * (p2.y - p1.y) - cy;
        float ax = p3.x - p0.x - cx - bx;
        float ay = p3.y - p0.y - cy - by;
        float cube = t * t * t;
        float square = t * t;
        float x = ax * cube + bx * square + cx * t + p0.x;
        float y = ay * cube + by * square + cy * t + p0.y;
        return new Vector2(x, y);
    }
}
