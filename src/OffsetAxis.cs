/*
 * Builds an off-axis perspective for the attached camera, so its view is framed by the rectangle
 * of projectionScreen as seen from camPos, a world-space point separate from the camera's
 * transform. Each LateUpdate takes three corners of the rectangle and derives its right, up and
 * normal axes. It projects the edges onto the near plane and writes both a custom projection
 * matrix and a view matrix. With estimateViewFrustum set, it also turns the camera toward the
 * rectangle and sets a field of view.
 */
using UnityEngine;
public class OffsetAxis : MonoBehaviour
{

    public GameObject projectionScreen;     //投影面
    public bool estimateViewFrustum = true; //投影面积由镜头与屏幕距离和投影面的大小决定,而镜头的 FOV 值将会被放弃使用
    public Vector3 camPos = Vector3.zero;   // 曲线位置点

    void LateUpdate()
    {
        if (null != projectionScreen)
        {

            //求出投影面三个顶点的世界坐标
            Vector3 pa = projectionScreen.transform.TransformPoint(new Vector3(-8.0f, 0.0f, -4.5f));
            // Corners sit at local x ±8 and z ±4.5 on the y = 0 plane, a 16 by 9 rectangle scaled
            // by the screen's transform; pb and pc are pa's neighbours along x and z.
            Vector3 pb = projectionScreen.transform.TransformPoint(new Vector3(8.0f, 0.0f, -4.5f));
            Vector3 pc = projectionScreen.transform.TransformPoint(new Vector3(-8.0f, 0.0f, 4.5f));

            //计算投影面的三个边向量
            Vector3 Vr = pb - pa;
            Vector3 Vu = pc - pa;
            Vr.Normalize();
            Vu.Normalize();
            Vector3 Vn = -Vector3.Cross(Vr, Vu);
            Vn.Normalize();
            Vector3 Va, Vb, Vc;
            //求出 镜头和投影面上三顶点的向量
            Va = pa - camPos;
            Vb = pb - camPos;
            Vc = pc - camPos;

            // d is the distance from camPos to the plane along Vn; it is a divisor below, so a
            // camPos lying on the plane gives infinities.
            float d = Vector3.Dot(-Va, Vn);

            //求出设定得 nearPlane 的 left right bottom top 的坐标值
            float l = Vector3.Dot(Vr, Va) * GetComponent<Camera>().nearClipPlane / d;
            float r = Vector3.Dot(Vr, Vb) * GetComponent<Camera>().nearClipPlane / d;
            float b = Vector3.Dot(Vu, Va) * GetComponent<Camera>().nearClipPlane / d;
            float t = Vector3.Dot(Vu, Vc) * GetComponent<Camera>().nearClipPlane / d;

            //求出 偏斜平截台体 的 透视投影矩阵
            Matrix4x4 P = new Matrix4x4();
            P[0, 0] = 2.0f * GetComponent<Camera>().nearClipPlane / (r - l); P[0, 1] = 0.0f; P[0, 2] = (r + l) / (r - l); P[0, 3] = 0.0f;
            P[1, 0] = 0.0f; P[1, 1] = 2.0f * GetComponent<Camera>().nearClipPlane / (t - b); P[1, 2] = (t + b) / (t - b); P[1, 3] = 0.0f;
            P[2, 0] = 0.0f; P[2, 1] = 0.0f; P[2, 2] = (GetComponent<Camera>().farClipPlane + GetComponent<Camera>().nearClipPlane) / (GetComponent<Camera>().nearClipPlane - GetComponent<Camera>().farClipPlane);
            P[2, 3] = 2.0f * GetComponent<Camera>().farClipPlane * GetComponent<Camera>().nearClipPlane / (GetComponent<Camera>().nearClipPlane - GetComponent<Camera>().farClipPlane);
            P[3, 0] = 0.0f; P[3, 1] = 0.0f; P[3, 2] = -1.0f; P[3, 3] = 0.0f;

            //求出 世界空间中显示区域 映射到 相机空间 的矩阵
            Matrix4x4 j = new Matrix4x4();
            // The rows are the plane's axes, so j rotates into screen-aligned space after i has
            // moved camPos to the origin.
            j[0, 0] = Vr.x; j[0, 1] = Vr.y; j[0, 2] = Vr.z; j[0, 3] = 0.0f;
            j[1, 0] = Vu.x; j[1, 1] = Vu.y; j[1, 2] = Vu.z; j[1, 3] = 0.0f;
            j[2, 0] = Vn.x; j[2, 1] = Vn.y; j[2, 2] = Vn.z; j[2, 3] = 0.0f;
            j[3, 0] = 0.0f; j[3, 1] = 0.0f; j[3, 2] = 0.0f; j[3, 3] = 1.0f;

            //求出相机空间的转换矩阵
            Matrix4x4 i = new Matrix4x4();
            i[0, 0] = 1.0f; i[0, 1] = 0.0f; i[0, 2] = 0.0f; i[0, 3] = -camPos.x;
            i[1, 0] = 0.0f; i[1, 1] = 1.0f; i[1, 2] = 0.0f; i[1, 3] = -camPos.y;
            i[2, 0] = 0.0f; i[2, 1] = 0.0f; i[2, 2] = 1.0f; i[2, 3] = -camPos.z;
            i[3, 0] = 0.0f; i[3, 1] = 0.0f; i[3, 2] = 0.0f; i[3, 3] = 1.0f;

            //设置相机透视投影矩阵
            GetComponent<Camera>().projectionMatrix = P;

            //设置相机视图矩阵(相机空间)
            GetComponent<Camera>().worldToCameraMatrix = j * i;

            //摄影机视图矩阵即为 世界空间 映射到 相机空间 的矩阵
            if (estimateViewFrustum)
            {
                //求出拍摄宽高比例
                Quaternion loookRotation = new Quaternion();
                // pb and pc are opposite corners, so their midpoint is the rectangle's centre.
                loookRotation.SetLookRotation(0.5f * (pb + pc) - camPos, Vu);
                GetComponent<Camera>().transform.rotation = loookRotation;
                if (GetComponent<Camera>().aspect >= 1.0f)
                {
                    GetComponent<Camera>().fieldOfView = 180.0f / Mathf.PI * Mathf.Atan(((pb - pa).magnitude + (pc - pa).magnitude) / Va.magnitude);
                }
                else
                {
                    GetComponent<Camera>().fieldOfView = 180.0f / Mathf.PI / GetComponent<Camera>().aspect * Mathf.Atan(((pb - pa).magnitude + (pc - pa).magnitude) / Va.magnitude);
                }
            }
        }
    }
}
