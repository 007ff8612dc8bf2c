/*
 * Draws a flickering beam on the attached LineRenderer from startPos to endPos and deactivates the
 * GameObject once lifeTime seconds have passed. Awake sets the first texture and a straight
 * two-point line. Update then, at most once per SecondPerFrame, swaps the beam texture and, when
 * DoOscillate is set, rebuilds the line with jittered interior points. The texture offset scrolls
 * every frame. frameNo and prevFrameTime carry state between calls.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(LineRenderer))]
public class JMLightningAnimation : MonoBehaviour
{
    public float lifeTime = 2f;

    public Vector3 startPos = Vector3.zero;
    public Vector3 endPos = Vector3.zero;
    public Texture[] BeamFrames;
    public bool DoRandomizeFrames = true;
    public float SecondPerFrame = 0.033f;
    public bool DoAnimateUV = true;
    public float UVSpeed = 0.3f;

    public bool DoOscillate = true;
    public int PointNumber = 2;
    public float Amplitude = 0.5f;

    private float endTime;
    private LineRenderer lineRenderer;
    private int frameNo;
    private float prevFrameTime;

    // Use this for initialization
    void Awake()
    {
        // endTime is fixed here, so lifeTime counts from when the component first wakes.
        endTime = Time.time + lifeTime;

        lineRenderer = GetComponent<LineRenderer>();

        if(BeamFrames.Length > 0)
        {
            lineRenderer.material.mainTexture = BeamFrames[0];
        }

        Vector3[] positions = { startPos, endPos };
        SetPositionCount(lineRenderer, 2);
        lineRenderer.SetPositions(positions); 
    }

    private void SetPositionCount(LineRenderer _renderer, int _count)
    {
        _renderer.positionCount = _count;
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > endTime)
        {
            gameObject.SetActive(false);
        }

        // prevFrameTime starts at 0, so the first Update always passes this check. With
        // SecondPerFrame at 0.033, texture swaps and jitter run about 30 times a second whatever
        // the render rate.
        if (Time.time - prevFrameTime > SecondPerFrame)
        {
            if (BeamFrames.Length > 0)
            {
                SequenceAnimate();
            }
            if (DoOscillate)
            {
                Oscillate();
            }

            prevFrameTime = Time.time;
        }

        if (DoAnimateUV)
        {
            // The offset grows without bound. With UVSpeed 0.3, after 10 seconds the x offset is
            // 3.
            lineRenderer.material.SetTextureOffset("_MainTex", new Vector2(Time.time * UVSpeed, 0));
        }
    }

    void SequenceAnimate()
    {
        if (DoRandomizeFrames)
        {
            // The int overload excludes the upper bound, so the index stays within 0 to Length-1.
            frameNo = UnityEngine.Random.Range(0, BeamFrames.Length);
        }

        lineRenderer.material.mainTexture = BeamFrames[frameNo];

        // In sequential mode the index wraps to 0 after the last frame. In random mode the
        // increment is overwritten on the next call.
        ++frameNo;
        if (frameNo == BeamFrames.Length)
        {
            frameNo = 0;
        }
    }

    void Oscillate()
    {
        float distance = Vector3.Distance(startPos, endPos);
        // PointNumber means points per 10 units of distance. For a distance of 25 and PointNumber
        // 2, this gives (int)5, so 5 points. Any result under 2 falls back to a straight line.
        int pointNumber = (int)((distance / 10f) * PointNumber);
        if (pointNumber < 2)
        {
            SetPositionCount(lineRenderer, 2);
            lineRenderer.SetPosition(0, startPos);
            lineRenderer.SetPosition(1, endPos);
        }
        else
        {
            SetPositionCount(lineRenderer, pointNumber);

            lineRenderer.SetPosition(0, startPos);
            for(int i = 1; i < pointNumber - 1; ++i)
            {
                // With 5 points, the interior points sit at t = 0.25, 0.5 and 0.75, and both ends
                // stay exact.
                float t = (float)i / (pointNumber - 1);
                Vector3 pos = Vector3.Lerp(startPos, endPos, t);
                // Jitter is applied only on x and z. y stays on the straight line.
                lineRenderer.SetPosition(i, new Vector3(pos.x + GetRandomNoise(), pos.y, pos.z + GetRandomNoise()));
            }
            lineRenderer.SetPosition(pointNumber - 1, endPos);
        }
    }

    float GetRandomNoise()
    {
        return UnityEngine.Random.Range(-Amplitude, Amplitude);
    }
}
