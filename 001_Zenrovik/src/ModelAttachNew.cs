/*
 * Snaps an object that has a BoxCollider sideways against nearby geometry. It casts rays outward
 * from points at the collider's center height and moves the transform so the collider stops a
 * small gap short of what they hit. ModelAttachWall casts one ray from each footprint corner along
 * the footprint's diagonals. It moves the object by the part of the hit distance that lies along
 * the wall normal. ModelAttachJiaju also casts rays from the side-face midpoints and applies only
 * the first hit in a fixed priority order. Both keep the transform's y and return the new position
 * with a contact point, or null when nothing counts as a hit.
 */
using UnityEngine;
using System.Linq;


public class ModelAttachNew : Singleton<ModelAttachNew>
{
    /// <summary>
    /// Returns null without moving anything when there is no BoxCollider or no ray hits a collider
    /// whose GameObject name lacks "outWall"; such colliders are ignored even when hit.
    /// attachDistanse limits each ray from its corner, not from the center.
    /// </summary>
    public ModelAttachInfo ModelAttachWall(Transform trans, int layerMask, float attachDistanse)
    {
        BoxCollider bc = trans.GetComponent<BoxCollider>();
        if(bc == null) {return null;}

        // Corners are built in collider-local space at the collider's center height, so the rays
        // run in the footprint's plane; TransformPoint then applies scale, rotation and position.
        Vector3 halfsize = bc.size / 2f;
        Vector3 center = trans.TransformPoint(bc.center);
        Vector3 launchLT= trans.TransformPoint(new Vector3(bc.center.x - halfsize.x, bc.center.y, bc.center.z + halfsize.z));
        Vector3 launchRT= trans.TransformPoint(new Vector3(bc.center.x + halfsize.x, bc.center.y, bc.center.z + halfsize.z));
        Vector3 launchLB= trans.TransformPoint(new Vector3(bc.center.x - halfsize.x, bc.center.y, bc.center.z - halfsize.z));
        Vector3 launchRB= trans.TransformPoint(new Vector3(bc.center.x + halfsize.x, bc.center.y, bc.center.z - halfsize.z));
        
        // Each direction continues a footprint diagonal: (LT−RT)+(LT−LB) equals the RB-to-LT
        // diagonal, so GoAheadDir points outward past LT, GoRightDir past RT, and their negations
        // past LB and RB. For an unrotated footprint 2 wide by 1 deep, GoAheadDir is (−2, 0, 1)
        // normalized, not a 45° line.
        Vector3 GoAheadDir = (((launchLT - launchRT) + (launchLT - launchLB))).normalized;
        Vector3 GoRightDir = ((launchRT - launchLT) + (launchRT - launchRB)).normalized;
        Vector3 GoBackDir = -GoRightDir;
        Vector3 GoLeftDir = -GoAheadDir;

        RaycastHit hitLT,hitRT,hitLB,hitRB;
        bool ishitLB = false, ishitRB = false, ishitLT = false, ishitRT = false;
        
        ishitLT = Physics.Raycast(launchLT, GoAheadDir, out hitLT, attachDistanse, layerMask);
        ishitRT = Physics.Raycast(launchRT, GoRightDir, out hitRT, attachDistanse, layerMask);
        ishitLB = Physics.Raycast(launchLB, GoBackDir, out hitLB, attachDistanse, layerMask);
        ishitRB = Physics.Raycast(launchRB, GoLeftDir, out hitRB, attachDistanse, layerMask);
        
        
        // The four blocks run in sequence and all reuse center, read before any move, so when
        // several rays hit, the later block overwrites position and result: RT wins over LT, LT
        // over RB, RB over LB.
        ModelAttachInfo modelAttachInfo = null;
        if (ishitLB && !hitLB.collider.gameObject.name.Contains("outWall"))
        {
            // The cosine of the angle between the hit normal and the reversed ray projects the
            // corner's hit distance onto the normal. Example: a hit 0.1 away at 45° gives 0.1 ×
            // 0.707 − 0.001 ≈ 0.0697, so the center moves that far against the normal and the
            // corner ends one gap from the wall plane.
            Vector3 posi = center - hitLB.normal * (hitLB.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitLB.normal, GoRightDir)) - gap);
            // Adding half the diagonal turns the corner distance into the center's distance along
            // the same ray line, so attachPoint is the center's foot on the wall plane, less the
            // gap. Example: a 2 by 2 footprint has half-diagonal ≈ 1.414, giving (0.1 + 1.414) ×
            // 0.707 − 0.001 ≈ 1.070.
            Vector3 attachPoint = center - hitLB.normal * ((hitLB.distance+Vector3.Distance(launchRT,launchLB)/2)* Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitLB.normal, GoRightDir)) - gap);
            // Only x and z come from the computed point, which starts from the collider's world
            // center; the transform's own y is kept.
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position,attachPoint);
        }

        if (ishitRB && !hitRB.collider.gameObject.name.Contains("outWall"))
        {
            Vector3 posi = center - hitRB.normal * (hitRB.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitRB.normal, GoAheadDir)) - gap);
            Vector3 attachPoint = center - hitRB.normal * ((hitRB.distance + Vector3.Distance(launchLT, launchRB) / 2) * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitRB.normal, GoAheadDir)) - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, attachPoint);
        }

        if (ishitLT && !hitLT.collider.gameObject.name.Contains("outWall"))
        {
            Vector3 posi = center - hitLT.normal * (hitLT.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitLT.normal, GoLeftDir)) - gap);
            Vector3 attachPoint = center - hitLT.normal * ((hitLT.distance + Vector3.Distance(launchLT, launchRB) / 2) * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitLT.normal, GoLeftDir)) - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, attachPoint);
        }
        
        if (ishitRT && !hitRT.collider.gameObject.name.Contains("outWall"))
        {
            Vector3 posi = center - hitRT.normal * (hitRT.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitRT.normal, GoBackDir)) - gap);
            Vector3 attachPoint = center - hitRT.normal * ((hitRT.distance + Vector3.Distance(launchRT, launchLB) / 2) * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hitRT.normal, GoBackDir)) - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, attachPoint);
        }
        return modelAttachInfo;
    }

    /// <summary>
    /// Clearance in world units, subtracted in every snap of both methods so the collider stops
    /// just short of the surface.
    /// </summary>
    private float gap = 0.001f;

    /// <summary>
    /// Unlike ModelAttachWall, it does not skip colliders named "outWall", returns the raw hit
    /// point as the attach point, and moves along the ray itself rather than along the hit normal.
    /// </summary>
    public ModelAttachInfo ModelAttachJiaju(Transform trans, int layerMask, float attachDistanse)
    {
        BoxCollider bc = trans.GetComponent<BoxCollider>();
        if (bc == null)
        {
            return null;
        }
        ModelAttachInfo modelAttachInfo = null;
        Vector3 halfsize = bc.size / 2f;
        Vector3 center = trans.TransformPoint(bc.center);
        Vector3 launchFLT = trans.TransformPoint(new Vector3(bc.center.x - halfsize.x, bc.center.y, bc.center.z + halfsize.z));
        Vector3 launchFRT = trans.TransformPoint(new Vector3(bc.center.x + halfsize.x, bc.center.y, bc.center.z + halfsize.z));
        Vector3 launchFLB = trans.TransformPoint(new Vector3(bc.center.x - halfsize.x, bc.center.y, bc.center.z - halfsize.z));
        Vector3 launchFRB = trans.TransformPoint(new Vector3(bc.center.x + halfsize.x, bc.center.y, bc.center.z - halfsize.z));
        Vector3 launchL = trans.TransformPoint(new Vector3(bc.center.x - halfsize.x, bc.center.y, bc.center.z));
        Vector3 launchF = trans.TransformPoint(new Vector3(bc.center.x, bc.center.y, bc.center.z + halfsize.z));
        Vector3 launchB = trans.TransformPoint(new Vector3(bc.center.x, bc.center.y, bc.center.z - halfsize.z));
        Vector3 launchR = trans.TransformPoint(new Vector3(bc.center.x + halfsize.x, bc.center.y, bc.center.z));

        Vector3 GoAheadDir = (((launchFLT - launchFRT) + (launchFLT - launchFLB))).normalized;
        Vector3 GoRightDir = ((launchFRT - launchFLT) + (launchFRT - launchFRB)).normalized;
        Vector3 GoBackDir = -GoRightDir;
        Vector3 GoLeftDir = -GoAheadDir;

        // Each of these runs from the opposite face midpoint through its launch point, so it
        // points straight out of that face: GoRightDirHei from B to F, GoBackDirHei from F to B,
        // GoLeftDirHei from L to R.
        Vector3 GoLeftDirLe = (launchL - launchR).normalized;
        Vector3 GoRightDirHei = (launchF - launchB).normalized;
        Vector3 GoBackDirHei = (launchB - launchF).normalized;
        Vector3 GoLeftDirHei = (launchR - launchL).normalized;
        RaycastHit hitLT, hitRT, hitLB, hitRB, hitL, hitR, hitF, hitB;
        bool ishitLB = false, ishitRB = false, ishitLT = false, ishitRT = false,
        ishitLeft = false, ishitRight = false, ishitForward = false, ishitBack = false;
        //左前
        ishitLT = Physics.Raycast(launchFLT, GoAheadDir, out hitLT, attachDistanse, layerMask);
        //左左
        ishitLB = Physics.Raycast(launchFLB, GoBackDir, out hitLB, attachDistanse, layerMask);
        //右右
        ishitRT = Physics.Raycast(launchFRT, GoRightDir, out hitRT, attachDistanse, layerMask);

        ishitRB = Physics.Raycast(launchFRB, GoLeftDir, out hitRB, attachDistanse, layerMask);
        //左高
        ishitLeft = Physics.Raycast(launchL, GoLeftDirLe, out hitL, attachDistanse, layerMask);
        //前高
        ishitForward = Physics.Raycast(launchF, GoRightDirHei, out hitF, attachDistanse, layerMask);
        //后高
        ishitBack = Physics.Raycast(launchB, GoBackDirHei, out hitB, attachDistanse, layerMask);
        //右高
        ishitRight = Physics.Raycast(launchR, GoLeftDirHei, out hitR, attachDistanse, layerMask);

        // The else-if chain applies only the first hit, in this order: left, front, back and right
        // faces, then the LB, RB, LT and RT corner rays. Example: if the left and front rays both
        // hit, only the left hit moves the object.
        if (ishitLeft )
        {
            // Moves the transform position, not the face, by the hit distance. This shift equals
            // the face distance, so the face lands one gap short of the hit point.
            Vector3 posi = trans.position + GoLeftDirLe * (hitL.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitL.point);

        }
        else if (ishitForward )
        {
            Vector3 posi = trans.position + GoRightDirHei * (hitF.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitF.point);
        }
        else if(ishitBack)
        {
            Vector3 posi = trans.position + GoBackDirHei * (hitB.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitB.point);
        }
        else if (ishitRight)
        {
            Vector3 posi = trans.position + GoLeftDirHei * (hitR.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitR.point);
        }
        else if (ishitLB)
        {
            // Corner rays follow the diagonals, so moving by the hit distance along the same
            // direction brings that corner one gap short of the hit point, with no projection onto
            // the normal.
            Vector3 posi = trans.position + GoBackDir * (hitLB.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitLB.point);
        }
        else if (ishitRB)
        {
            Vector3 posi = trans.position + GoLeftDir * (hitRB.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitRB.point);
        }
        else if (ishitLT)
        {
            Vector3 posi = trans.position + GoAheadDir * (hitLT.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitLT.point);
        }
        else if (ishitRT)
        {
            Vector3 posi = trans.position + GoRightDir * (hitRT.distance - gap);
            trans.position = new Vector3(posi.x, trans.position.y, posi.z);
            modelAttachInfo = new ModelAttachInfo(trans.position, hitRT.point);
        }
        
        
        return modelAttachInfo;
    }
}

/// <summary>
/// Result of a snap: transPosi is the transform position after the move, attachPoint the contact
/// point, projected in ModelAttachWall and the raw hit in ModelAttachJiaju.
/// </summary>
public class ModelAttachInfo
{
    public Vector3 transPosi = Vector3.zero;
    public Vector3 attachPoint = Vector3.zero;
    public ModelAttachInfo(Vector3 _transPoint, Vector3 _attachPoint)
    {
        transPosi = _transPoint;
        attachPoint = _attachPoint;
    }
}
