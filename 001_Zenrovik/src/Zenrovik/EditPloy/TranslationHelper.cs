/*
 * Measures, with snapping, how far a ray's hit point on a fixed plane lies from a pivot; Init must
 * run before CalculateDifference gives a non-zero result.
 */
using UnityEngine;

namespace Zenrovik.EditPloy
{
    public class TranslationHelper
    {
        PlaneEx plane_;
        Vector3 pivot_;
        public void Init(Vector3 _pivot)
        {
            // The default plane faces the camera: its normal is the camera's backward direction in
            // local space.
            Init(-EditPolyEx.Context.WorldToLocalTM.MultiplyVector(EditPolyEx.CurrentCamera.transform.forward), _pivot);
        }

        public void Init(Vector3 direction, Vector3 _pivot)
        {
            plane_ = new PlaneEx(direction, _pivot);
            pivot_ = _pivot;
        }

        /*@brief 保持している平面とrayが交わる位置を求め、pivot_からのオフセットを返す
         *@param ray, ローカルray.
         *@return あたったらそこまでのオフセット
        */
        public Vector3 CalculateDifference(Ray localRay)
        {
            if (plane_ == null)
                return Vector3.zero;

            float t = 0f;
            plane_.RayHit(localRay.origin, localRay.direction, out t);
            // Example: with the pivot at (1,0,0) and the ray meeting the plane at (3,0,0), the
            // result is (2,0,0) before snapping.
            return Snapper.Snap(localRay.origin + localRay.direction * t - pivot_, true);
        }

        public Vector3 pivot { get { return pivot_; } }
    }
}
