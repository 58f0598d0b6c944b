/*
 * Implements an interactive inset on an editable polygon mesh: a polygon is picked (or a selection
 * is kept), the cursor sets an offset distance, and scaled copies of the selected polygons are
 * written into the mesh. Input handlers drive a stage machine (Select, Selected, Scale, Done,
 * AssignProperties). PrepareScale snapshots the originals and builds a measuring plane at the
 * clicked edge. Scale rebuilds each copy from its original whenever the distance changes, and Done
 * registers the copies through RegisterScaledPolygon before Init resets. When a requested distance
 * gives an invalid polygon, a bisection search reduces it to a valid value; the distance can also
 * be typed in thousandths and is stored negated in InsetToolProperties.thickness.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy {

// The Inset.Tool has a simple goal: outwardly and inwardly increase and decrease the polygon.
//
// When several polygons are selected and the Inset.Tool is elected, each polygon may overlap due to small size.
// In this case, the creation of an irregular shape is prevented by keeping a certain distance between polygons.
//

[Tool (EToolGroup.Add,
       true,
       "",
	   shortcutKeycode = KeyCode.I,
       desc = "This tool creates a slightly smaller or bigger polygon of the selected one.\n\n" + "<b>Multiple Inset</b> - If several polygons are already selected when Inset Tool is activated, Inset will be applied to them at once.\n\n" + "<b>Repeat the previous</b> - SHIFT + LMB on a desired polygon repeats the previous inset.\n\n"
            + "<b>Steps - Single Inset</b>\n1. Select Inset Tool with no selection.\n2. Click on a polygon you want to apply Inset to.\n3. Drag the cursor to define thickness.\n4. Release LMB.\n5. Adjust Thickness properties if necessary.\n6. Press SPACE or start another inset action to confirm.\n\n" + "<b>Steps - Multiple Inset</b>\n1. Select Inset Tool with some polygons selected using Polygon Tool.\n2. Start to drag the mouse from a polygon or adjust Thickness property directly.\n3. If necessary, adjust Thickness property in Properties to give the precise value.\n4. Press SPACE to complete or Press ESC to cancel.\n\n"
            + "<b>Interface</b>\n• <b>LMB Drag</b> - Creates an inset of the selected polygon.\n" + "• <b>SHIFT + LMB</b> - Duplicates the previous inset.\n" + "• <b>SPACE</b> - Confirms the current inset.\n" + "• <b>ESC</b> - Cancels the current inset or exit Inset tool."
       , docwebsite = "https://tool-docs.example/addtools.html#inset-tool"
       , priority = 1002)]
	public class InsetTool : BaseTool{

		/// <summary>
		/// Working copies, index-aligned with originalPolygons_; each entry is rebuilt from the
		/// original at the same index on every Scale call and drawn by Display.
		/// </summary>
		private		List<SimplePolygon>								scaledPolygons_;
		/// <summary>
		/// Polygons being inset, taken from the selection; PrepareScale strips their holes and link
		/// edges, and Done pairs each one with the copy at the same index.
		/// </summary>
		private		List<SimplePolygon>								originalPolygons_;
		/// <summary>
		/// Holes removed from each original in PrepareScale, keyed by that original; only polygons
		/// with at least one hole get an entry, and RegisterScaledPolygon reattaches those still
		/// enclosed by the inset.
		/// </summary>
		private		Dictionary<SimplePolygon, List<SimplePolygon>>	originalHoles_;
		/// <summary>
		/// Index in originalPolygons_ of the polygon owning the clicked edge, or -1 when none;
		/// mouse-driven scaling is skipped while it is -1.
		/// </summary>
		private		int												hitPolygonIdx_ = -1;

		/// <summary>
		/// Plane through the clicked edge, perpendicular to the polygon's plane; the cursor's
		/// distance to it is the requested inset, and its normal orients the ruler.
		/// </summary>
		private		PlaneEx											planeToMeasureDist_;
		private		Edge											hitEdge_;

		/// <summary>
		/// Ruler ends: startPos_ is the clicked point on the edge, destPos_ is that point moved
		/// along the plane normal by the scale the hit polygon accepted.
		/// </summary>
		private		Vector3									destPos_;
		private		Vector3									startPos_;

		private		EInsetStage								stage_ = EInsetStage.Select;
		private		Vector3									previousDir_ = Vector3.zero;
		/// <summary>
		/// Scale of the last non-repeated inset, reapplied to every selected polygon on SHIFT +
		/// LMB; zero means there is nothing to repeat.
		/// </summary>
		private		float									previousScale_;
		/// <summary>
		/// Set from SHIFT at LMB down; while true, Scale does not overwrite previousScale_ and Init
		/// does not save previousDir_.
		/// </summary>
		private		bool									repeated_;
		/// <summary>
		/// Per original polygon, one flag per edge passed to SimplePolygon.Scale; null in
		/// Individual mode, so Scale then receives null flags.
		/// </summary>
		private		Dictionary<SimplePolygon, bool[]>		scaleEdgeFlags_;

		//
		// This is for handling the inset with several polygons selected.
		//
		public void OnEnable () {
			// InsetToolProperties holds the thickness; InsetToolPropertiesNoValidate holds the
			// group mode and the bridging option.
			SetProperties(typeof(InsetToolProperties), typeof(InsetToolPropertiesNoValidate));
		}

		//
		// Preparation before using the Inset Tool.
		//
		// 1. A polygon may be selected.
		//    When several polygons are selected, the inset is performed gropu-wise.
		//
		public override void Start () {
			base.Start();

			stage_ = EInsetStage.Select;

			//
			// Restore inset if there is selected polygon(s)
			//
			originalPolygons_ = EditPolyEx.SelectedElements.GetPolygonList();

			// With no selected polygons the selection is cleared and the tool starts in the Select
			// stage.
			if (originalPolygons_ == null) 
				EditPolyEx.SelectedElements.Clear();

			var p = Properties<InsetToolProperties>();
			// Selected means polygons exist but no scale is prepared yet; the first property
			// change or click prepares it.
			stage_ = originalPolygons_ == null ? EInsetStage.Select : EInsetStage.Selected;
			// Thickness is reset so the property panel starts at zero inset.
			p.thickness = 0;

			EditPolyEx.SelectedElements.Compile();

			CursorCtr.Apply(EnumList.CursorStyle.Offset, 0, 0);
		}

		//
		// The end of Inset Tool
		//
		public override void End () {
			// Done commits only an inset in the Done or AssignProperties stage; one still in the
			// Scale stage is dropped along with the selection.
			Done();
			EditPolyEx.SelectedElements.Clear();

			base.End();

			CursorCtr.Apply(null, 0, 0);
			UInput.SetActiveAll(false);
		}

		//
		// JobsAfterUndo
		//
		public override void JobsAfterUndo () {
			base.JobsAfterUndo();
			// Working copies and originals are dropped, so no pending inset is committed against
			// the restored mesh.
			scaledPolygons_ = originalPolygons_ = null;
			stage_ = EInsetStage.Select;
		}

		//
		// Automatically set when a property is changed.
		//
		public override void OnPropertiesChanged () {
			base.OnPropertiesChanged();
			if (stage_ == EInsetStage.Done || stage_ == EInsetStage.Selected) {
				if (stage_ == EInsetStage.Selected) {
					// With a selection but no click, the inset is prepared from the last selected
					// polygon, measured from the middle of its first edge, because no cursor edge
					// is available here.
					EditorUndo.RecordScene(UndoFlag.CompactScene);
					// re-start after select
					SimplePolygon polygon = originalPolygons_[originalPolygons_.Count - 1];
					ClosestEdge	closestEdge = new ClosestEdge ();
					closestEdge.edge = polygon.GetPureEdge (0);
					closestEdge.posOnEdge = closestEdge.edge.GetCenter ();
					closestEdge.polygon = polygon;
					PrepareScale (closestEdge);
				}
				// From now on a property change only reapplies the scale; the polygons are not
				// prepared again.
				stage_ = EInsetStage.AssignProperties;
			}
			if (stage_ == EInsetStage.AssignProperties) {
				InsetToolProperties properties = Properties<InsetToolProperties>();
				// thickness is stored negated, so it is negated back into the scale given to the
				// polygons; with update_thickness false the cursor is ignored.
				Scale(false, - properties.thickness);
			}
		}

		//
		// cancel current job
		//
		protected override void Cancel () {
			// In a picking stage cancel leaves the tool; with a pending inset it drops the copies
			// through Init without registering them; in the Scale stage it does nothing.
			if (stage_ == EInsetStage.Select || stage_ == EInsetStage.Selected) {
				EditPolyEx.SwitchToolToDefault();
				return;
			} else if (stage_ == EInsetStage.Done || stage_ == EInsetStage.AssignProperties) {
				Init ();
			}
		}

		//
		// End the current inset
		//
		protected override void Done () {
			if (stage_ == EInsetStage.Done || stage_ == EInsetStage.AssignProperties) {
				for (int i = 0; scaledPolygons_ != null && i < scaledPolygons_.Count; i++) {
					// assign UV
					if (originalPolygons_[i].IsUnwrapped()) {
						for (int j = 0; j < scaledPolygons_[i].GetVertexCount (); j++) {
							Vertex vertex = scaledPolygons_ [i].GetVertex (j);
							vertex.uv = originalPolygons_ [i].FindInterpolatedUV (vertex.pos);
						}
						scaledPolygons_[i].EnableUnwrapped();
					}
					RegisterScaledPolygon (originalPolygons_[i], scaledPolygons_[i]);
				}
				Init ();		// end the current job
			}
		}

		//
		// Reset the current job and go back to selecting
		//
		private void Init () {
			// Runs after a commit and after a cancel alike: compiles the mesh, forwards a
			// ShapeUndo command and clears the working state.
			EditPolyEx.Context.CompileAll();
			CollectCommandManager.ForwardCommand(new ShapeUndo<InsetTool>(ShapeType.Inset, this));
			scaledPolygons_ = originalPolygons_ = null;
			originalHoles_ = null;
			hitPolygonIdx_ = -1;
			// previousDir_ keeps the normal of the last non-repeated inset; a repeated one leaves
			// it unchanged.
			if (!repeated_ && planeToMeasureDist_ != null)
				previousDir_ = planeToMeasureDist_.Normal;		// Not Repeat Then Save Direction
			stage_ = EInsetStage.Select;
		}


		//
		// LMB event
		//
		public override void OnLMBDown () {
			// A click first commits any finished inset, which resets the stage to Select, so one
			// click can confirm the last inset and start the next.
			Done();

			if (stage_ == EInsetStage.Select || stage_ == EInsetStage.Selected) {
				EditorUndo.RecordScene(UndoFlag.CompactScene);

				// SHIFT makes this click reapply previousScale_ instead of entering the Scale
				// stage.
				repeated_ = EditorUtil.IsShiftDown();
				SelectPolygon();
				PrepareScale(null);
				if (repeated_) {
					// With no stored scale, a SHIFT click prepares the copies but leaves the stage
					// unchanged, so nothing is applied.
					if (!Comparer.IsEquivalent (previousScale_, 0)) {
						for (int i = 0; scaledPolygons_ != null && i < scaledPolygons_.Count; i++) {
							Scale(previousScale_, i);
						}

						stage_ = EInsetStage.Done;

						// Example: previousScale_ 0.2 with normal (1,0,0) places destPos_ 0.2
						// units along x from startPos_.
						destPos_ = startPos_ + planeToMeasureDist_.Normal * previousScale_;
					}
				} else {
					// Starts at zero; OnMouseMove then updates the distance until the next click.
					Scale (false);
					stage_ = EInsetStage.Scale;
				}
			} else if (stage_ == EInsetStage.Scale) {
				// Second click fixes the distance; the following Done call registers the inset.
				stage_ = EInsetStage.Done;
			}
		}

		//
		// If the edges are paired (n<=k, n<=m) return k, m, else return false
		//
		private bool FindPairEdges(SimplePolygon polygon0, SimplePolygon polygon1, out KeyValuePair<int, int> edge_index_pair) {
			edge_index_pair = new KeyValuePair<int, int> ();

			for (int k = 0; k < polygon0.GetEdgeCount(); k++) {
				// Reports the first edge of polygon0 whose reversed copy equals an edge of
				// polygon1, that is, an edge shared by neighbours wound in opposite directions;
				// only that first pair is found, and the out value stays (0,0) when none is.
				Edge edge_k = polygon0.GetPureEdge(k).Invert();
				for (int m = 0; m < polygon1.GetEdgeCount(); m++) {
					Edge edge_m = polygon1.GetPureEdge(m);
					if (edge_k.IsEquivalent(edge_m)) {
						edge_index_pair = new KeyValuePair<int, int> (k, m);
						return true;
					}
				}
			}
			return false;
		}

		public override void SetPropertie (string str_) {
			// A click in the Scale stage is simulated first, moving to Done, so the typed value
			// replaces the dragged one on the prepared copies.
			if (stage_ == EInsetStage.Scale) OnLMBDown();
			// A failed parse leaves thickness at 0 and skips the rescale.
			properties_ = new InsetToolProperties();
			if (((InsetToolProperties)properties_).SetProperties (str_)) {
				OnPropertiesChanged ();
			}
		}

		//
		// LMBUp event
		//
		public override void OnLMBUp () {
		}

		//
		// MouseDrag event
		//
		public override void OnMouseDrag () {

		}

		//
		// MouseMove event
		//
		public override void OnMouseMove () {
			if (stage_ == EInsetStage.Select)
				base.OnMouseMove();
			// Outside the Scale stage hovering moves the selection to the polygon under the
			// cursor; during Scale only the distance changes.
			if (stage_ == EInsetStage.Select || stage_ == EInsetStage.Done || stage_ == EInsetStage.AssignProperties){
				SelectPolygon();
			}

			if (stage_ == EInsetStage.Scale && hitPolygonIdx_ != -1) {
				Scale(true);
			}
		}

		private void SelectPolygon () {
			float px = 0;
			SimplePolygon polygon = EditPolyEx.Context.EditableMesh.FindPolygon(EditPolyEx.LocalRay, out px,
				EditPolyEx.Context.LocalToWorldMatrix);
			// Mirrored polygons are never picked; the selection is left as it was.
			if (polygon != null && MirrorHelper.IsMirrored(polygon)) {	// do NOT select a mirrored polygon
				return;
			}
			// The selection is replaced only when the cursor is off the mesh, nothing is selected,
			// or the hit is outside the selection, so hovering any member of a multi-selection
			// keeps the whole group.
			if (polygon == null || EditPolyEx.SelectedElements.PolygonCount == 0 ||
				!EditPolyEx.SelectedElements.ContainsPolygon(polygon))
				EditPolyEx.SelectedElements.SetPolygon(polygon);
		}

		//
		// Prepare the scale
		//
		private void PrepareScale (ClosestEdge closestEdge) {
			// Without a given edge, the edge nearest the cursor ray is used; with none under the
			// cursor nothing is prepared.
			if (closestEdge == null) {
				closestEdge = EditPolyEx.Context.EditableMesh.FindClosestEdge(EditPolyEx.LocalRay, EditPolyEx.Context.LocalToWorldMatrix, true);
				if (closestEdge == null) {
					return;
				}
			}

			SimplePolygon polygon = closestEdge.polygon;
			
			if (originalPolygons_ == null) {
				originalPolygons_ = EditPolyEx.SelectedElements.GetPolygonList();
			}

			//
			// Non-selected polygons
			//
			if (originalPolygons_ != null && !originalPolygons_.Contains(polygon)) {		// A group of several polygons has priority over one polygon
				if (!EditPolyEx.SelectedElements.ContainsPolygon(polygon)) {
					EditPolyEx.SelectedElements.AddPolygon(polygon);
					EditPolyEx.SelectedElements.Compile();
				}
				originalPolygons_.Add(polygon);
			}

			if (originalPolygons_ == null)
				return;
			
			//
			// Original Polygons is a N-gons.
			//
			if (polygon != null) {
				originalHoles_ = new Dictionary<SimplePolygon, List<SimplePolygon>>();
				for (int i = 0; i < originalPolygons_.Count; i++) {
					List<SimplePolygon> holes = new List<SimplePolygon>();
					for (int j = 0; j < originalPolygons_[i].Segments.GetHoleCount(); j++) {
						holes.Add(originalPolygons_[i].Segments.GetHolePolygon(j));
					}
					if (holes.Count > 0) {
						originalHoles_.Add(originalPolygons_[i], holes);
					}
					// Holes and link edges are removed from the originals themselves, so copies
					// are scaled as plain outlines; holes return only through originalHoles_ at
					// commit.
					originalPolygons_[i].RemoveLinkEdges();
					originalPolygons_[i].RemoveHoles();
				}

				hitPolygonIdx_ = -1;
				for (int i = 0; i < originalPolygons_.Count; i++) {
					if (polygon == originalPolygons_[i]) {
						hitPolygonIdx_ = i;
						break;
					}
				}

				hitEdge_ = closestEdge.edge;
				// The third point is offset along the polygon normal, so the plane contains the
				// edge and stands upright on the polygon; distance to it measures movement across
				// the edge within the polygon's plane.
				planeToMeasureDist_ = new PlaneEx(hitEdge_.p0, hitEdge_.p1, 
					hitEdge_.p0 + polygon.Plane.Normal);
				startPos_ = destPos_ = closestEdge.posOnEdge;

				if (Comparer.IsEquivalent (previousDir_, Vector3.zero) || !repeated_)
					previousDir_ = planeToMeasureDist_.Normal;

				scaledPolygons_ = new List<SimplePolygon>();
				for (int i = 0; i < originalPolygons_.Count; i++) {
					SimplePolygon clonePolygon = originalPolygons_[i].Clone();
					if (!clonePolygon.IsUnwrapped())
						clonePolygon.ResetUVs();
					scaledPolygons_.Add(clonePolygon);
				}
			}

			scaleEdgeFlags_ = null;
			InsetToolPropertiesNoValidate	pnv;
			pnv = PropertiesNoValidate<InsetToolPropertiesNoValidate>(); 
			// In Group mode every edge starts flagged, then each edge shared by two selected
			// polygons is unflagged in both, telling Scale the group's inner seams from its
			// outline.
			if (originalPolygons_ != null && pnv.type == InsetType.Group) {
				scaleEdgeFlags_ = new Dictionary<SimplePolygon, bool[]>();
				for (int i = 0; i < originalPolygons_.Count; i++) {
					
					bool[] flags = new bool[originalPolygons_[i].GetEdgeCount ()];
					for (int j = 0; j < flags.Length; j++) 
						flags [j] = true;
					scaleEdgeFlags_ .Add (originalPolygons_[i], flags);
				}

				// Each unordered pair is checked once; polygons sharing several edges get only the
				// first cleared, as FindPairEdges stops at its first match.
				for (int i = 0; i < originalPolygons_.Count; i++) {
					for (int j = i + 1; j < originalPolygons_.Count; j++) {
						KeyValuePair<int, int> edge_index_pair;
						if (FindPairEdges (originalPolygons_[i], originalPolygons_[j], out edge_index_pair))
						{
							scaleEdgeFlags_ [originalPolygons_[i]][edge_index_pair.Key] = false;
							scaleEdgeFlags_ [originalPolygons_[j]][edge_index_pair.Value] = false;
						}
					}
				}
			}
		}


		//
		// Scale
		//
		private void Scale (bool update_thickness, float thickness = 0) {
			// Nothing happens until PrepareScale has built the measuring plane.
			if (planeToMeasureDist_ == null)
				return;
			InsetToolProperties	properties = Properties<InsetToolProperties> ();

			if (update_thickness) {
				Ray ray = EditPolyEx.LocalRay;
				float px = 0;
				// The cursor ray is projected onto the hit polygon's plane, and its snapped
				// distance to the measuring plane is tried on the hit polygon first, so the stored
				// thickness is the value that polygon accepted.
				originalPolygons_[hitPolygonIdx_].Plane.RayHit(ray.origin, ray.direction, out px);
				Vector3 pos = ray.origin + ray.direction * px;
				properties.thickness = - Scale(Snapper.Snap(planeToMeasureDist_.GetDistanceToPoint(pos)), hitPolygonIdx_);
				thickness = -properties.thickness;
			}
			
			
			float px_ = thickness;
			// Shown in thousandths: scale -0.25 becomes 250, matching the division by 1000 in
			// InsetToolProperties.SetProperties.
			string str_ = ((int)System.Math.Round (1000 * -thickness)).ToString();

			UInput.SetText(
				new InputPair("距离", str_)
			);
			
			

			// Each result feeds the next polygon, so once one polygon needs a smaller value the
			// following ones use it too; the hit polygon is skipped when already scaled above.
			for (int i = 0; originalPolygons_ != null && i < originalPolygons_.Count; i++) {
				if (!update_thickness || i != hitPolygonIdx_) {		// without specified polygon
					thickness = Scale(thickness, i);
					if (i == hitPolygonIdx_)
						px_ = thickness;
				}
			}

			// Example: startPos_ (0,0,0), normal (0,0,1) and a hit polygon accepting 0.1 give
			// destPos_ (0,0,0.1).
			destPos_ = startPos_ + planeToMeasureDist_.Normal * px_;
			
			
			
			if (!repeated_)
				previousScale_ = - properties.thickness;
		}
		//
		// Register the scaled polygon
		//
		private void RegisterScaledPolygon (SimplePolygon originalPolygon, SimplePolygon scaledPolygon) {
			InsetToolPropertiesNoValidate	propertiesNoValidate = PropertiesNoValidate<InsetToolPropertiesNoValidate> ();
			// An invalid copy is skipped without touching the mesh.
			if (scaledPolygon.IsValid (false)) {
				SimplePolygon scaled_polygon_ = scaledPolygon.Clone();

				//
				// For an inset with an open edge
				//
				if (scaled_polygon_.IsOpen ()) {
					// An open result is added loop by loop, each as its own polygon on the copy's
					// plane.
					for (int i = 0; i < scaled_polygon_.Segments.GetLoopCount (); i++) {
						SimplePolygon polygon = new SimplePolygon (scaled_polygon_.Segments.GetLoop (i).vertices, scaled_polygon_.Plane, true, 0);
						EditPolyEx.Context.EditableMesh.AddSplitPolygon (polygon);
					}
					
				} else {
					scaled_polygon_.Optimize();

					//
					// For an inset with original holes
					//
					List<SimplePolygon> holes = originalHoles_ != null && originalHoles_.ContainsKey (originalPolygon) ? 
						originalHoles_ [originalPolygon] : null;
					
					for (int i = 0; holes != null && i < holes.Count; i++) {
						// A hole is restored, inverted, only when all its edges lie in the inset
						// outline.
						if (scaled_polygon_.AllEdgesIncluded (holes[i])) {
							scaled_polygon_.Attach (holes [i].Invert ());
						}
					}

					//
					//  For an inset with a normal polygon
					//
					if (scaledPolygon.AllEdgesIncluded (originalPolygon)) {		// just remove
						scaled_polygon_.ResetUVs ();
						EditPolyEx.Context.EditableMesh.AddSplitPolygon (scaled_polygon_);
						SimplePolygon matched_polygon = EditPolyEx.Context.EditableMesh.FindEquivalentPolygon (originalPolygon);
						if (matched_polygon != null) {
							EditPolyEx.Context.EditableMesh.RemovePolygon(matched_polygon);
							EditPolyEx.Context.EditableMesh.AddPolygon(originalPolygon);
							EditPolyEx.Context.UvIslandManager.AddPolygon(originalPolygon);		// for Legacy
						}
					} else {																// create a new polygon
						List<SimplePolygon>	splittedPolygons = new List<SimplePolygon> ();
						// NOTE: this should work NOT with copying but simple collecting
						for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount (); i++) {
							SimplePolygon polygon = EditPolyEx.Context.EditableMesh.GetPolygon (i);
							if (polygon.Plane.IsEquivalent (scaled_polygon_.Plane)) {

																										// Check intersecting
								SimplePolygon intersected_polygon = scaled_polygon_.Clone();
								// Only coplanar mesh polygons are cut; empty or open intersections
								// are ignored.
								intersected_polygon.Intersect (polygon);
								if (!intersected_polygon.IsEmpty () && !intersected_polygon.IsOpen ()) {
									splittedPolygons.Add (intersected_polygon);
								}
								
							}
						}
						for (int i = 0; i < splittedPolygons.Count; i++) {
							EditPolyEx.Context.EditableMesh.AddSplitPolygon (splittedPolygons [i]);
						}
					}
				}

				//
				// Edge Linking : Bridge Edges
				//
				if (propertiesNoValidate.bridgeEdges) {
					// Edge i of the copy is paired with edge i of the original, so both need the
					// same edge count and order; each pair becomes a quad on the original's plane.
					for (int i = 0; i < scaledPolygon.GetEdgeCount (); i++) {
						Edge edge_o = scaledPolygon.GetPureEdge (i);
						Edge edge_i = originalPolygon.GetPureEdge (i);

						//
						//  o1<-- o0 : i0
						//  |         ↖
						//  v          i1
						//  i1-->i0 : o0
						//
						List<Vertex> bridge = new List<Vertex>();
						bridge.Add(new Vertex(edge_o.p1, edge_o.Uv1));
						bridge.Add (new Vertex (edge_o.p0, edge_o.Uv0));
						bridge.Add (new Vertex (edge_i.p0, edge_i.Uv0));
						bridge.Add (new Vertex (edge_i.p1, edge_i.Uv1));

						EditPolyEx.Context.EditableMesh.AddSplitPolygon (new SimplePolygon(bridge, originalPolygon.Plane, false, originalPolygon.Flags));
					}
				}
			} 
		}

		//
		// Scale the polygon depending on the scenario
		//
		private float Scale(float scale, int idx) {
			// Always scales a fresh clone of the original, so repeated calls do not accumulate.
			scaledPolygons_[idx] = originalPolygons_[idx].Clone();		// With Backup
			scaledPolygons_[idx].ResetUVs();
			bool[] scale_flags = scaleEdgeFlags_?[originalPolygons_[idx]];
			if (scaledPolygons_[idx].Scale(scale, scale_flags) == null || !scaledPolygons_[idx].IsValid(true)) {   // If failed or invalid
				// On failure, bisection between 0 and the requested value finds a valid scale and
				// returns it; if none is found the copy stays unscaled.
				SimplePolygon optimized_polygon = FindOptimalScale (originalPolygons_[idx], 0, scale, 0, scale_flags, out scale);
				if (optimized_polygon != null) {
					scaledPolygons_ [idx] = optimized_polygon;	// recompiled polygon
				} else {
					scaledPolygons_ [idx] = originalPolygons_ [idx].Clone();
				}
			}
			return scale;
		}

		//
		// Find the optimized scale using the bisecting method.
		//
		// • Advantage  : High universality
		// • Disadvantage : Medium Speed
		//
		private SimplePolygon FindOptimalScale (SimplePolygon polygon, float start_scale, float end_scale, int count, bool[] scale_flags, out float optimized_scale) {
			// Valid midpoints raise the lower bound, invalid ones lower the upper bound. Example:
			// end 1.0, 0.5 valid, 0.75 invalid, then 0.625 is tried. A valid result returns once
			// within 0.001 of end_scale or after 32 levels; 32 levels ending invalid return null.
			float scale_mid = (start_scale + end_scale) * 0.5f;
			SimplePolygon temp_polygon = polygon.Clone();
			// Optimization is off only for the trial scaling and is switched back on for the
			// temporary clone afterwards.
			temp_polygon.AllowOptimization = false;
			SimplePolygon scaled_polygon = temp_polygon.Scale (scale_mid, scale_flags);
			temp_polygon.AllowOptimization = true;
			if (scaled_polygon != null && scaled_polygon.IsValid(true)) {       // smallest
				if (count >= 32 || Mathf.Abs (end_scale - scale_mid) < 0.001f) {
					optimized_scale = scale_mid;
					return scaled_polygon;
				}
				return FindOptimalScale (polygon, scale_mid, end_scale, count + 1, scale_flags, out optimized_scale);
			} else {
				if (count >= 32) {
					optimized_scale = start_scale;
					return null;
				}
				return FindOptimalScale (polygon, start_scale, scale_mid, count + 1, scale_flags, out optimized_scale);
			}
		}

	
		//
		// Display
		//
		public override void Display () {
			GLUtil.Begin(EnumList.GLType.LINES);
			// The copies' edges are in object space, so the active object's local-to-world matrix
			// places them in the world.
			GL.MultMatrix (EditablePoly.ActiveObj.transform.localToWorldMatrix);
			for (int i = 0; scaledPolygons_ != null && i < scaledPolygons_.Count; i++) { 
				DrawingUtil.SetColor (Color.red);
				for (int j = 0; j < scaledPolygons_[i].GetEdgeCount(); j++) {
					Edge edge = scaledPolygons_[i].GetPureEdge(j);
					DrawingUtil.DrawLine(edge.p0, edge.p1);
				}

				DrawingUtil.SetColor (Color.gray);
				// The guide line is drawn once per copy, always at the same place.
				DrawingUtil.DrawLine (startPos_, destPos_);
			}
			GLUtil.End();
		}
	
			
		//
		// Render the rulers during Scale
		//
		public override List<RulerEdge> GetRulerEdges () {
			// The orange ruler appears only once a scale exists; picking stages return null.
			if (stage_ == EInsetStage.Scale || stage_ == EInsetStage.Done || stage_ == EInsetStage.AssignProperties) {
				List<RulerEdge> rulerEdges = new List<RulerEdge>();
				rulerEdges.Add(new RulerEdge(startPos_, destPos_, ColorSet.orange));
				return rulerEdges;
			}
			return null;
		}

	}



	public class InsetToolProperties : BaseToolProperties {
		[Tooltip("How smaller or bigger the polygon is. This is a distance between the starting point and the current point.")]
		public float thickness;

		internal bool SetProperties(string str_) {
			float f = 0;
			if (float.TryParse(str_, out f)) {
				// Input is in thousandths: "250" gives 0.25.
				thickness = f / 1000;
				return true;
			} else {
				// On a parse failure thickness becomes 0, and false tells SetPropertie not to
				// rescale.
				thickness = 0;
				return false;
			}
		}
	}

	/// <summary>
	/// type is read only in PrepareScale, so a change applies to the next prepared inset;
	/// bridgeEdges is read at commit in RegisterScaledPolygon.
	/// </summary>
	public class InsetToolPropertiesNoValidate : ScriptableObject {
		[Tooltip("This property is only available in Multiple Inset" + "\n\n" + "• " + "<b>Individual</b>" + " -Each selected face is inset on its own.\n" + "• " + "<b>Group</b>" + " - Inset Tool operates on the region around selected faces")]
		public InsetType type;

		[Tooltip(
			  "Links corresponding edges between the original polygon and the inset polygon.")]
		public bool bridgeEdges;
	}
}
