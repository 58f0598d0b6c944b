/*
 * Moves a selection of mesh vertices, edges or polygons by a matrix while keeping the edited mesh
 * consistent. Construction runs Prepare. Prepare records each affected vertex position with the
 * tokens that link it to polygon corners, moves the polygons those tokens point to from canvas 0
 * onto canvas 1, and gathers the unselected positions a move may snap to. Transform places every
 * recorded vertex at the matrix applied to its starting position, can snap the move onto a polygon
 * or a vertex, and triangulates closed polygons that became non-planar. Finish drops invalid
 * polygons, returns canvas 1 polygons to canvas 0 and merges any snapped edges into the mesh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovik.EditPloy
{
    /// <summary>
    /// Holds state across one edit. Prepare fills it, Transform may be called any number of times
    /// because each call starts again from the stored starting positions, and Finish commits the
    /// result.
    /// </summary>
    public class TransformHelper
    {
        /// <summary>
        /// Set once in the constructor. When true, Prepare builds the affected set through a
        /// temporary mesh and skips T-junction vertex insertion.
        /// </summary>
        private bool separatedTransform_;
        /// <summary>
        /// One entry per distinct moved position, distinct under Comparer.IsEquivalent at
        /// collection time. init_pos is where every Transform call starts from, and tokens are the
        /// polygon corners at that position whose position Transform overwrites.
        /// </summary>
        private List<TransformedVertex> transformed_vertices_ = new List<TransformedVertex>();
        /// <summary>
        /// Positions from the vertex dictionary that are not among the selected element vertices,
        /// so a vertex snap never picks a point of the moving selection itself.
        /// </summary>
        private List<Vector3> candidates_for_snap_to_vertex_;
        /// <summary>
        /// Prepare resets this to null and each successful polygon snap replaces it with the hit
        /// plane plus the edges found there. Finish merges whatever it holds into the mesh.
        /// </summary>
        private SimplePolygon snapped_edges_polygon_;
        
        /// <summary>
        /// The flag has to be stored before Prepare runs, because Prepare branches on it.
        /// </summary>
        public TransformHelper(ElementSet elements, bool separatedTransform, bool insertVertex)
        {
            separatedTransform_ = separatedTransform;
            Prepare(elements, insertVertex);
        }

        public void Prepare(ElementSet elements, bool insertVertex)
        {
            // Separated mode gathers the affected polygons into a temporary mesh first. Otherwise
            // the live mesh is used and T-junction vertices may be inserted.
            if (separatedTransform_)
            {
                PrepareSeparateTransform(elements);
            }
            else
            {
                PrepareTransform(EditPolyEx.Context.EditableMesh, elements, insertVertex);
            }
            // Clears any snap result left by an earlier preparation so that Finish does not merge
            // stale edges.
            snapped_edges_polygon_ = null;

            // Used only as a set: keys are ordered and matched by Vector3Comparer and the int
            // values are placeholders, so a position shared by several elements is stored once.
            SortedDictionary<Vector3, int> selected_unique_positions = new SortedDictionary<Vector3, int>(new Vector3Comparer());
            for (int i = 0; i < elements.Count; i++)
            {
                Element element = elements.GetElement(i);
                for (int j = 0; j < element.vertices.Count; j++)
                {
                    if (!selected_unique_positions.ContainsKey(element.vertices[j].pos))
                    {
                        selected_unique_positions.Add(element.vertices[j].pos, 0);
                    }
                }
            }

            // Each dictionary position not in the selected set becomes a snap candidate.
            // Duplicates inside the dictionary are not filtered here.
            candidates_for_snap_to_vertex_ = new List<Vector3>();
            for (int i = 0; i < EditPolyEx.Context.VertexDict.GetVertexCount(); i++)
            {
                VertexInfo vtx_info = EditPolyEx.Context.VertexDict.GetVertexInfo(i);
                if (!selected_unique_positions.ContainsKey(vtx_info.pos))
                {
                    candidates_for_snap_to_vertex_.Add(vtx_info.pos);
                }
            }

            EditPolyEx.Context.CompileModel(-1);
        }

        /// <summary>
        /// tm is applied to the starting positions, not the current ones, so successive calls
        /// replace each other rather than accumulate. out_tm returns tm, or the pure translation
        /// chosen by a snap.
        /// </summary>
        public void Transform(Matrix4x4 tm, bool snap_to_polygon, bool snap_to_vertex, out Matrix4x4 out_tm)
        {
            // A fresh array is built on every call. transformed[i] shares its tokens with
            // transformed_vertices_[i], which lets the snap methods index both with the same i.
            TransformedVertex[] transformed = new TransformedVertex[transformed_vertices_.Count];
            for (int i = 0; i < transformed_vertices_.Count; ++i)
            {
                TransformedVertex init_tfv = transformed_vertices_[i];
                if (transformed[i] == null) transformed[i] = new TransformedVertex();
                transformed[i].init_pos = init_tfv.init_pos;
                transformed[i].pos = tm.MultiplyPoint(init_tfv.init_pos);
                transformed[i].tokens = init_tfv.tokens;
                for (int j = 0; j < init_tfv.tokens.Count; ++j)
                {
                    // Writing through the shared tokens moves the actual polygon corners at once.
                    // The snaps below may overwrite these positions.
                    init_tfv.tokens[j].position = transformed[i].pos;
                }
            }
            // Column 3 is the translation part of tm. Snapping only runs when it is non-zero, and
            // its direction is the snap direction.
            Vector3 offset = tm.GetColumn(3);
            out_tm = tm;

            // Both snap methods receive the original tm and rewrite positions from init_pos. The
            // vertex snap runs second, so when both take effect its translation is the one left in
            // out_tm and on the vertices.
            if (snap_to_polygon)
            {
                SnapToPolygon(offset, transformed, tm, out out_tm);
            }

            if (snap_to_vertex)
            {
                SnapToVertex(offset, transformed, tm, out out_tm);
            }

            // With canvas 1 active, the loop below sees the polygons PrepareTransform placed
            // there.
            using (CanvasReconstructor autoCanvas = new CanvasReconstructor())
            {
                EditPolyEx.Context.EditableMesh.Canvas = 1;
                // All three are created lazily. A move that leaves every polygon planar allocates
                // nothing and skips the rebuild further down.
                List<SimplePolygon> removed_nonplanar_polygons = null;
                EditableMesh triangulated_mesh = null;
                List<UVIsland> polygon_clear_uvislands_temp = null;

                for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount(); ++i)
                {
                    SimplePolygon polygon = EditPolyEx.Context.EditableMesh.GetPolygon(i);
                    if (!polygon.IsOpen())
                    {
                        // A closed polygon is triangulated only when its corners no longer lie on
                        // one plane and it is not a quad. Planar polygons and quads, even bent
                        // ones, only get their stored plane recomputed.
                        if (HasVertexOutOfPlane(polygon) && !polygon.IsQuad())
                        {
                            DynamicMesh triangulated_from_polygon = Triangulator.Triangulate(polygon, true);
                            if (triangulated_from_polygon != null)
                            {
                                List<SimplePolygon> tri_polygons = triangulated_from_polygon.ToPolygons(EPolygonFlag.None);
                                if (removed_nonplanar_polygons == null)
                                {
                                    removed_nonplanar_polygons = new List<SimplePolygon>();
                                }
                                if (triangulated_mesh == null)
                                {
                                    triangulated_mesh = new EditableMesh();
                                }
                                // Marks where this polygon's triangles start in the shared
                                // temporary mesh, so the UV pass below visits only them.
                                int first_new_tri = triangulated_mesh.GetPolygonCount();
                                for (int j = 0; j < tri_polygons.Count; ++j)
                                {
                                    triangulated_mesh.AddUnitedPolygon(tri_polygons[j]);
                                }
                                // Removal waits until after the loop so that the polygon count and
                                // the indices being walked stay fixed.
                                removed_nonplanar_polygons.Add(polygon);

                                if (polygon.IsUnwrapped())
                                {
                                    // The island is found before the triangles are added to it,
                                    // and the source polygon is taken out of it afterwards, so the
                                    // triangles take the polygon's place in the same island.
                                    UVIsland island = EditPolyEx.Context.UvIslandManager.FindUVIsland(polygon);
                                    if (island != null)
                                    {
                                        if (polygon_clear_uvislands_temp == null)
                                        {
                                            polygon_clear_uvislands_temp = new List<UVIsland>();
                                        }
                                        polygon_clear_uvislands_temp.Add(island);
                                    }

                                    // This walks the triangles made from this polygon and copies
                                    // UVs only where a corner position matches a vertex of this
                                    // polygon.
                                    for (int j = first_new_tri; j < triangulated_mesh.GetPolygonCount(); ++j)
                                    {
                                        SimplePolygon new_tri_polygon = triangulated_mesh.GetPolygon(j);
                                        new_tri_polygon.EnableUnwrapped(true);
                                        if (island != null)
                                        {
                                            island.AddPolygon(new_tri_polygon);
                                        }
                                        for (int k = 0; k < new_tri_polygon.GetVertexCount(); ++k)
                                        {
                                            int index = polygon.FindVertexIndex(new_tri_polygon.GetVertex(k).pos);
                                            if (index != -1)
                                            {
                                                new_tri_polygon.GetVertex(k).uv = polygon.GetVertex(index).uv;
                                            }
                                        }
                                    }
                                    if (island != null)
                                    {
                                        island.RemovePolygon(polygon);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When no plane can be computed, the polygon keeps its old plane.
                            PlaneEx computed = polygon.GetComputedPlane();
                            if (computed != null) polygon.Plane = computed;
                        }
                    }
                }

                // The loop condition also covers the case where nothing was triangulated and the
                // list is still null.
                for (int i = 0; removed_nonplanar_polygons != null && i < removed_nonplanar_polygons.Count; ++i)
                {
                    EditPolyEx.Context.EditableMesh.RemovePolygon(removed_nonplanar_polygons[i]);
                }

                // Only when triangles were made are they added to the live mesh, their islands
                // refreshed and the vertex list rebuilt.
                if (triangulated_mesh != null)
                {
                    for (int i = 0; i < triangulated_mesh.GetPolygonCount(); ++i)
                    {
                        EditPolyEx.Context.EditableMesh.AddPurePolygon(triangulated_mesh.GetPolygon(i));
                    }
                    for (int i = 0; polygon_clear_uvislands_temp != null && i < polygon_clear_uvislands_temp.Count; ++i)
                    {
                        polygon_clear_uvislands_temp[i].Refresh();
                    }


                    VertexDict vert_dict = EditPolyEx.Context.VertexDict;
                    // The old tokens may reference polygons that were just removed. Each entry is
                    // rebuilt with tokens looked up at its current transformed position, while
                    // init_pos is kept so the next Transform still starts from the original
                    // positions.
                    transformed_vertices_.Clear();
                    for (int i = 0; i < transformed.Length; ++i)
                    {
                        TransformedVertex item = new TransformedVertex();
                        item.init_pos = transformed[i].init_pos;
                        VertexInfo info = vert_dict.FindVertexByPos(transformed[i].pos);
                        item.tokens = info.tokens;
                        transformed_vertices_.Add(item);
                    }
                }
                // The selection is recompiled after the polygon set has changed and before UVs are
                // reset.
                EditPolyEx.SelectedElements.Compile();

                for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount(); ++i)
                {
                    // Every polygon on the canvas that is not unwrapped has its UVs reset.
                    // Triangles made from unwrapped polygons were marked unwrapped above and keep
                    // their copied UVs.
                    if (!EditPolyEx.Context.EditableMesh.GetPolygon(i).IsUnwrapped())
                    {
                        EditPolyEx.Context.EditableMesh.GetPolygon(i).ResetUVs();
                    }
                }
            }
            // Runs after the canvas scope has closed.
            EditPolyEx.Context.SmoothingGroups.Invalidate();
            EditPolyEx.Context.CompileModel(1);
        }

        /// <summary>
        /// Snaps only a selection of one or two distinct positions. With a zero translation or more
        /// than two positions, out_tm stays tm and nothing moves.
        /// </summary>
        private void SnapToPolygon(Vector3 offset, TransformedVertex[] transformed, Matrix4x4 tm, out Matrix4x4 out_tm)
        {
            out_tm = tm;
            if (Comparer.IsEquivalent(offset, Vector3.zero) || transformed.Length > 2)
            {
                return;
            }
            float t = 0.0f;
            // theDir is the unit direction of the translation. The rotation and scale in tm take
            // no part in the snap.
            Vector3 theDir = offset.normalized;

            Vector3 centroid = Vector3.zero;
            for (int j = 0; j < transformed.Length; ++j) centroid += transformed[j].pos;
            centroid /= transformed.Length;

            // The ray starts at the centroid of the already transformed positions. The snap
            // applies only when the hit distance |t| is below EditorDecl.kTransformSnapRange.
            SimplePolygon hit_poly = EditPolyEx.Context.EditableMesh.FindPolygon(new Ray(centroid, theDir), out t, EditPolyEx.Context.LocalToWorldMatrix);
            if (hit_poly != null && Mathf.Abs(t) < EditorDecl.kTransformSnapRange)
            {
                // t is recomputed from the first vertex's starting position to the hit plane, and
                // the same shift theDir * t is applied to every vertex. For example, with theDir
                // (0,0,1), a plane at z = 5 and init_pos.z = 2, the move is 3 along z whatever the
                // length of the original translation.
                hit_poly.Plane.RayHit(transformed[0].init_pos, theDir, out t);
                // out_tm becomes a pure translation, dropping any rotation or scale from tm.
                out_tm = Matrix4x4.TRS(theDir * t, Quaternion.identity, Vector3.one);

                for (int j = 0; j < transformed.Length; ++j)
                {
                    transformed[j].pos = transformed[j].init_pos + theDir * t;
                    // transformed_vertices_[j] holds the same tokens as transformed[j], so this
                    // writes the snapped position into the polygon corners.
                    TransformedVertex transformed_vertex_info = transformed_vertices_[j];
                    for (int i = 0; i < transformed_vertex_info.tokens.Count; ++i)
                    {
                        transformed_vertex_info.tokens[i].position = transformed[j].pos;
                    }
                }

                // An empty polygon takes the hit polygon's plane and collects the edges that
                // Finish will merge.
                snapped_edges_polygon_ = new SimplePolygon();
                snapped_edges_polygon_.Plane = hit_poly.Plane;
                // With a single vertex, every edge leaving it that lies within 0.001 of the hit
                // plane at both ends is copied onto the hit polygon. The edge's far end is pushed
                // along the plane normal onto the plane, then onto the hit polygon's nearest edge.
                if (transformed.Length == 1)
                {
                    TransformedVertex vertex_info = transformed_vertices_[0];
                    for (int i = 0; i < vertex_info.tokens.Count; ++i)
                    {
                        List<Edge> pos_matched_edges = vertex_info.tokens[i].polygon.FindEdgesConnectedToPos(transformed[0].pos);
                        for (int j = 0; pos_matched_edges != null && j < pos_matched_edges.Count; ++j)
                        {
                            float p0_dist = Mathf.Abs(hit_poly.Plane.GetDistanceToPoint(pos_matched_edges[j].p0));
                            float p1_dist = Mathf.Abs(hit_poly.Plane.GetDistanceToPoint(pos_matched_edges[j].p1));
                            if (p0_dist < 0.001f && p1_dist < 0.001f)
                            {
                                // index picks the endpoint that is not the snapped vertex: 1 when
                                // p0 is the vertex, otherwise 0.
                                int index = Comparer.IsEquivalent(pos_matched_edges[j].p0, transformed[0].pos) ? 1 : 0;
                                hit_poly.Plane.RayHit(pos_matched_edges[j][index], hit_poly.Plane.Normal, out t);
                                pos_matched_edges[j][index] += hit_poly.Plane.Normal * t;
                                pos_matched_edges[j][index] = EditorUtil.ProjectPosToClosestEdge(hit_poly, pos_matched_edges[j][index]);
                                snapped_edges_polygon_.AddEdge(pos_matched_edges[j]);
                            }
                        }
                    }
                }
                else if (transformed.Length == 2)
                {
                    // Two snapped vertices simply contribute the edge between them.
                    snapped_edges_polygon_.AddEdge(new Edge(transformed[0].pos, transformed[1].pos));
                }
            }
        }

        /// <summary>
        /// Translates the whole selection so that the centre of its original positions lands on one
        /// candidate vertex. Nothing changes when tm has no translation or no candidate is in
        /// range.
        /// </summary>
        private void SnapToVertex(Vector3 offset, TransformedVertex[] transformed, Matrix4x4 tm, out Matrix4x4 out_tm)
        {
            out_tm = tm;
            if (Comparer.IsEquivalent(offset, Vector3.zero))
            {
                return;
            }
            Vector3 center_transformed = Vector3.zero;
            Vector3 center_origin = Vector3.zero;
            int count = 0;
            // The centres average the vertices of SelectedElements counted once per element
            // occurrence, so a position shared by two elements weighs twice.
            for (int i = 0; i < EditPolyEx.SelectedElements.Count; ++i)
            {
                Element element = EditPolyEx.SelectedElements.GetElement(i);
                for (int j = 0; j < element.vertices.Count; ++j)
                {
                    center_transformed += tm.MultiplyPoint(element.vertices[j].pos);
                    center_origin += element.vertices[j].pos;
                    ++count;
                }
            }
            center_transformed /= count;
            center_origin /= count;

            List<Vector3> same_plane_vertices = new List<Vector3>();
            for (int i = 0; i < candidates_for_snap_to_vertex_.Count; ++i)
            {
                // The range test is per axis, so a candidate passes when it lies inside a cube of
                // half-width kTransformSnapRange around the transformed centre.
                Vector3 def_dist = center_transformed - candidates_for_snap_to_vertex_[i];
                if (Mathf.Abs(def_dist.x) < EditorDecl.kTransformSnapRange && Mathf.Abs(def_dist.y) < EditorDecl.kTransformSnapRange && Mathf.Abs(def_dist.z) < EditorDecl.kTransformSnapRange)
                {
                    same_plane_vertices.Add(candidates_for_snap_to_vertex_[i]);
                }
            }
            if (same_plane_vertices.Count == 0) return;

            // The candidate in range nearest the transformed selection centre is chosen.
            Vector3 selected = same_plane_vertices[0];
            // The large starting distance makes the first candidate checked win until a closer one
            // appears. Ties keep the earlier candidate because the comparison is strict.
            float close_distance = 3e+10f;
            for (int i = 0; i < same_plane_vertices.Count; ++i)
            {
                float close = Vector3.Distance(center_transformed, same_plane_vertices[i]);
                if (close < close_distance)
                {
                    close_distance = close;
                    selected = same_plane_vertices[i];
                }
            }
            // The offset is measured from the original centre, so how far tm itself moved does not
            // matter. For example, with an original centre of (0,0,0), a transformed centre of
            // (0.9,0,0) and a candidate at (1,0,0) within range, the offset is (1,0,0) and every
            // vertex moves exactly 1 along x.
            Vector3 selected_def_offset = selected - center_origin;

            // This is again a pure translation, with rotation and scale from tm dropped.
            out_tm = Matrix4x4.TRS(selected_def_offset, Quaternion.identity, Vector3.one);
            for (int i = 0; i < transformed.Length; ++i)
            {
                transformed[i].pos = transformed[i].init_pos + selected_def_offset;
                TransformedVertex transformed_vertex_info = transformed_vertices_[i];
                for (int j = 0; j < transformed_vertex_info.tokens.Count; ++j)
                {
                    transformed_vertex_info.tokens[j].position = transformed[i].pos;
                }
            }
        }

        /// <summary>
        /// Records distinct positions from elements, with tokens taken from the dictionary of
        /// editable_mesh. That mesh is the live one, or the temporary one built by
        /// PrepareSeparateTransform.
        /// </summary>
        private void PrepareTransform(EditableMesh editable_mesh, ElementSet elements, bool insertVertex)
        {
            VertexDict dict = editable_mesh.Dict.vertexDict;
            for (int i = 0; i < elements.Count; ++i)
            {
                Element element = elements.GetElement(i);
                for (int j = 0; j < element.vertices.Count; ++j)
                {
                    // Positions equivalent to one already recorded are skipped, so a vertex shared
                    // by several elements is moved once.
                    if (!ContainsPosition(element.vertices[j].pos))
                    {
                        TransformedVertex item = new TransformedVertex();
                        item.pos = item.init_pos = element.vertices[j].pos;
                        VertexInfo info = dict.FindVertexByPos(item.pos);
                        item.tokens = info.tokens;
                        transformed_vertices_.Add(item);
                    }
                }
            }

            // T-junction repair runs before polygons are moved between canvases, so polygons it
            // splits or links to a moved vertex are moved in their split form.
            if (!separatedTransform_ && insertVertex)
            {
                InsertVerticesToFixTJuntions();
            }

            using (CanvasReconstructor autoCanvas = new CanvasReconstructor())
            {
                // Each token polygon is taken off canvas 0 and placed on canvas 1 unless an
                // equivalent polygon is already there. This way a polygon shared by several moved
                // vertices ends up on canvas 1 once.
                for (int i = 0; i < transformed_vertices_.Count; ++i)
                {
                    TransformedVertex item = transformed_vertices_[i];
                    for (int j = 0; j < item.tokens.Count; ++j)
                    {
                        EditPolyEx.Context.EditableMesh.Canvas = 0;
                        EditPolyEx.Context.EditableMesh.RemovePolygon(item.tokens[j].polygon);
                        EditPolyEx.Context.EditableMesh.Canvas = 1;
                        if (EditPolyEx.Context.EditableMesh.FindEquivalentPolygon(item.tokens[j].polygon) == null)
                        {
                            EditPolyEx.Context.EditableMesh.AddPolygon(item.tokens[j].polygon);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a temporary mesh holding only the polygons reached from the selection, plus a
        /// matching element set. It then runs PrepareTransform against that mesh without T-junction
        /// repair.
        /// </summary>
        private void PrepareSeparateTransform(ElementSet elements)
        {
            ElementSet expanded_elements = ElementSet.Create();
            using (var x = new CanvasReconstructor())
            {
                EditableMesh temp = new EditableMesh();
                VertexDict dict = EditPolyEx.Context.VertexDict;
                // Canvas 0 is made active before the live mesh is searched for polygons having
                // each selected edge.
                EditPolyEx.Context.EditableMesh.Canvas = 0;

                for (int i = 0; i < elements.Count; ++i)
                {
                    Element elem = elements.GetElement(i);
                    switch (elem.type)
                    {
                        case EElementType.Vertex:
                            {
                                // A vertex is kept only if the dictionary knows its position. The
                                // first polygon using it goes into the temporary mesh unless a
                                // polygon already there has that position.
                                VertexInfo info = dict.FindVertexByPos(elem.Vertex.pos);
                                if (info != null)
                                {
                                    expanded_elements.AddVertex(elem.Vertex);
                                    if (temp.FindPolygonsHavingPos(elem.Vertex.pos) == null)
                                    {
                                        temp.AddPolygon(info.tokens[0].polygon);
                                    }
                                }
                            }
                            break;

                        case EElementType.Edge:
                            {
                                Edge ed = elem.Edge;
                                // Both the edge and its reverse are checked, so an edge selected
                                // in either direction is added once.
                                Edge inv = ed.Clone().Invert();
                                List<SimplePolygon> polygons = EditPolyEx.Context.EditableMesh.FindPolygonsHavingEdge(ed);
                                // The duplicate test does not depend on k. The edge is therefore
                                // either skipped or added together with the first polygon found
                                // having it, and the break stops after that one polygon.
                                for (int k = 0; polygons != null && k < polygons.Count; ++k)
                                {
                                    bool did_append = false;
                                    for (int j = 0; j < expanded_elements.Count; ++j)
                                    {
                                        if (expanded_elements.GetElement(j).Edge.IsEquivalent(ed) || expanded_elements.GetElement(j).Edge.IsEquivalent(inv))
                                        {
                                            did_append = true;
                                            break;
                                        }
                                    }
                                    if (!did_append)
                                    {
                                        expanded_elements.AddEdge(ed);
                                        temp.AddPolygon(polygons[k]);
                                        break;
                                    }
                                }
                            }
                            break;
                        case EElementType.Polygon:
                            {
                                if (elem.Polygon != null)
                                {
                                    expanded_elements.AddPolygon(elem.Polygon);
                                    temp.AddPolygon(elem.Polygon);
                                }
                            }
                            break;
                    }
                }

                PrepareTransform(temp, expanded_elements, false);
            }
        }

        /// <summary>
        /// Meant to run after the last Transform. It commits canvas 1 back into canvas 0, merges
        /// the snap result and recompiles everything.
        /// </summary>
        public void Finish()
        {
            using (var x = new CanvasReconstructor())
            {
                EditPolyEx.Context.EditableMesh.Canvas = 1;
                List<SimplePolygon> target_list = new List<SimplePolygon>();
                for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount(); ++i)
                {
                    SimplePolygon polygon = EditPolyEx.Context.EditableMesh.GetPolygon(i);
                    // Each polygon is optimized first. Invalid ones are gathered and removed after
                    // the loop so that the walk over indices is not disturbed.
                    polygon.Optimize();
                    if (!polygon.IsValid(false))
                    {
                        target_list.Add(polygon);
                    }
                }
                for (int i = 0; i < target_list.Count; ++i)
                {
                    EditPolyEx.Context.EditableMesh.RemovePolygon(target_list[i]);
                }
            }

            // The canvas 1 polygons are listed before Clear(-1), then added back with canvas 0
            // active, which is the canvas PrepareTransform took them from.
            using (var x = new CanvasReconstructor())
            {
                EditPolyEx.Context.EditableMesh.Canvas = 1;
                List<SimplePolygon> target_list = new List<SimplePolygon>();
                for (int i = 0; i < EditPolyEx.Context.EditableMesh.GetPolygonCount(); ++i)
                {
                    target_list.Add(EditPolyEx.Context.EditableMesh.GetPolygon(i));
                }
                EditPolyEx.Context.EditableMesh.Clear(-1);
                EditPolyEx.Context.EditableMesh.Canvas = 0;
                for (int i = 0; i < target_list.Count; ++i)
                {
                    EditPolyEx.Context.EditableMesh.AddPolygon(target_list[i]);
                }
            }

            if (snapped_edges_polygon_ != null)
            {
                // With more than two vertices, the first segment loop is closed into a polygon on
                // the snapped plane and added subtractively. With at most two, the edges are added
                // as a split.
                if (snapped_edges_polygon_.GetVertexCount() > 2)
                {
                    Segment loop = snapped_edges_polygon_.Segments.GetLoop(0);
                    snapped_edges_polygon_ = new SimplePolygon(loop.vertices, snapped_edges_polygon_.Plane);
                    EditPolyEx.Context.EditableMesh.AddSubtractedPolygon(snapped_edges_polygon_);
                }
                else
                {
                    EditPolyEx.Context.EditableMesh.AddSplitPolygon(snapped_edges_polygon_);
                }
            }

            EditPolyEx.Context.CompileAll();
            EditPolyEx.SelectedElements.Compile();
        }

        /// <summary>
        /// Compares against each recorded pos with the tolerance of Comparer.IsEquivalent, in a
        /// linear scan.
        /// </summary>
        private bool ContainsPosition(Vector3 pos)
        {
            for (int i = 0; i < transformed_vertices_.Count; ++i)
            {
                if (Comparer.IsEquivalent(pos, transformed_vertices_[i].pos))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Measures each vertex's distance to the polygon's computed plane and returns true at the
        /// first vertex that is farther than 0.0002 and whose distance differs from the previous
        /// vertex's. Vertex 0 serves only as a reference. Distances 0, 0.001 return true at vertex
        /// 1, while 0.001, 0.001 do not trigger there. Empty polygons and polygons without a
        /// computed plane count as planar.
        /// </summary>
        private bool HasVertexOutOfPlane(SimplePolygon polygon)
        {
            if (polygon.IsEmpty()) return false;
            PlaneEx plane = polygon.GetComputedPlane();
            if (plane == null) return false;
            float dist_prev = Mathf.Abs(plane.GetDistanceToPoint(polygon.GetVertex(0).pos));
            for (int i = 1; i < polygon.GetVertexCount(); ++i)
            {
                Vertex _curr = polygon.GetVertex(i);
                float dist_curr = Mathf.Abs(plane.GetDistanceToPoint(_curr.pos));
                if (dist_curr > 0.0002f && !Comparer.IsEquivalent(dist_curr, dist_prev)) return true;
                dist_prev = dist_curr;
            }
            return false;
        }

        /// <summary>
        /// Works in two passes. The first splits an edge of a neighbouring closed polygon wherever
        /// a moved vertex lies strictly inside it. The second splits edges of the moved vertices'
        /// own polygons where a shorter collinear edge of another polygon ends partway along them,
        /// and records the new point as a moved vertex when it is selected.
        /// </summary>
        private void InsertVerticesToFixTJuntions()
        {
            for (int i = 0; i < transformed_vertices_.Count; ++i)
            {
                TransformedVertex item = transformed_vertices_[i];
                // A box 0.02 wide on each axis, centred on the vertex, limits the search to nearby
                // polygons.
                AABB aabb = new AABB();
                aabb.Add(item.pos + Vector3.one * 0.01f);
                aabb.Add(item.pos - Vector3.one * 0.01f);
                List<SimplePolygon> polygons = EditPolyEx.Context.EditableMesh.FindIntersectedPolygons(aabb);
                for (int j = 0; polygons != null && j < polygons.Count; ++j)
                {
                    SimplePolygon theOther = polygons[j];
                    if (theOther.IsOpen()) continue;
                    bool has_same = false;
                    // Polygons the vertex already belongs to, by identity or equivalence, are
                    // skipped.
                    for (int k = 0; k < item.tokens.Count; ++k)
                    {
                        if (item.tokens[k].polygon == theOther || item.tokens[k].polygon.IsEquivalent(theOther))
                        {
                            has_same = true;
                            break;
                        }
                    }
                    if (has_same == true) continue;

                    Edge closest_edge = null;
                    Vector3 closest_pos;
                    // The vertex must coincide with the closest point of the closest edge but with
                    // neither end, so it sits in the edge's interior.
                    if (theOther.FindClosestEdge(item.pos, out closest_edge, out closest_pos) && 
                        Comparer.IsEquivalent(item.pos, closest_pos) && 
                        !Comparer.IsEquivalent(item.pos, closest_edge.p0) &&
                        !Comparer.IsEquivalent(item.pos, closest_edge.p1))
                    {
                        // Optimization is off while the edge is replaced by its two halves. The
                        // halves are added before the old edge is removed.
                        theOther.AllowOptimization = false;
                        theOther.AddEdge(new Edge(closest_edge.p0, item.pos));
                        theOther.AddEdge(new Edge(item.pos, closest_edge.p1));
                        theOther.RemoveEdge(closest_edge);
                        theOther.AllowOptimization = true;

                        Token newToken = new Token();
                        newToken.polygon = theOther;
                        newToken.vtxIndex = theOther.FindVertexIndex(item.pos);
                        item.tokens.Add(newToken);
                        // Only the first such polygon is split for this vertex.
                        break;
                    }
                }
            }

            VertexDict dict = EditPolyEx.Context.VertexDict;
            // The loop bound reads transformed_vertices_.Count on every pass, so vertices appended
            // here are visited later in the same pass.
            for (int i = 0; i < transformed_vertices_.Count; ++i)
            {
                TransformedVertex item = transformed_vertices_[i];
                for (int j = 0; j < item.tokens.Count; ++j)
                {
                    SimplePolygon polygon = item.tokens[j].polygon;
                    if (polygon.IsOpen()) continue;
                    List<Edge> polygon_edges = polygon.FindEdgesConnectedToPos(item.pos);
                    for (int k = 0; polygon_edges != null && k < polygon_edges.Count; ++k)
                    {
                        Edge edge_to_test = polygon_edges[k];
                        bool did_split = false;
                        // Each endpoint of the edge, edge_to_test[0] and then edge_to_test[1], is
                        // tried as the shared point.
                        for (int li = 0; li < 2; ++li)
                        {
                            VertexInfo tri = dict.FindVertexByPos(edge_to_test[li]);
                            for (int tk = 0; tk < tri.tokens.Count; ++tk)
                            {
                                SimplePolygon poly_other = tri.tokens[tk].polygon;
                                if (polygon != poly_other && !poly_other.IsOpen())
                                {
                                    List<Edge> other_edges = poly_other.FindEdgesConnectedToPos(tri.pos);
                                    for (int m = 0; other_edges != null && m < other_edges.Count; ++m)
                                    {
                                        Edge edge_test = other_edges[m];
                                        // When the edges meet end to start, edge_test is reversed.
                                        // Afterwards both start, or both end, at the shared point,
                                        // so their directions can be compared.
                                        if (Comparer.IsEquivalent(edge_to_test.p1, edge_test.p0) ||
                                            Comparer.IsEquivalent(edge_to_test.p0, edge_test.p1))
                                        {
                                            edge_test.Invert();
                                        }
                                        Vector3 edge_to_test_dir = edge_to_test.GetDir();
                                        Vector3 edge_to_test_u = edge_to_test_dir.normalized;
                                        // A split needs the same unit direction and edge_to_test
                                        // longer by more than 0.0001. Take edge_to_test from
                                        // A(0,0,0) to B(2,0,0) and another polygon's edge from A
                                        // to C(1,0,0): the directions match and 2 > 1.0001, so C
                                        // becomes the new vertex and A–B is replaced by A–C and
                                        // C–B.
                                        if (Comparer.IsEquivalent(edge_to_test_u, edge_test.GetDir().normalized) &&
                                            edge_to_test.Length > edge_test.Length + 0.0001f)
                                        {
                                            polygon.AllowOptimization = false;
                                            Vector3 new_vtx_pos;
                                            // The new point is the end of edge_test that lies away
                                            // from the shared point.
                                            if (Comparer.IsEquivalent(edge_to_test.p0, tri.pos))
                                            {
                                                new_vtx_pos = edge_test.p1;
                                            }
                                            else
                                            {
                                                new_vtx_pos = edge_test.p0;
                                            }
                                            polygon.AddEdge(new Edge(edge_to_test.p0, new_vtx_pos));
                                            polygon.AddEdge(new Edge(new_vtx_pos, edge_to_test.p1));
                                            polygon.RemoveEdge(edge_to_test);
                                            polygon.AllowOptimization = true;
                                            did_split = true;
                                            // The polygon is removed from the selection and added
                                            // back so that the selection reflects its new vertex
                                            // before HasPos is asked.
                                            EditPolyEx.SelectedElements.RemovePolygonElement(polygon);
                                            EditPolyEx.SelectedElements.AddPolygon(polygon);
                                            EditPolyEx.SelectedElements.Compile();
                                            // An unselected new point is not moved, and the break
                                            // ends the search for this edge.
                                            if (!EditPolyEx.SelectedElements.HasPos(new_vtx_pos)) break;

                                            // A selected new point becomes a moved vertex linked
                                            // to both polygons and to every dictionary token at
                                            // its position.
                                            TransformedVertex item_new_tfv = new TransformedVertex();
                                            item_new_tfv.init_pos = item_new_tfv.pos = new_vtx_pos;
                                            item_new_tfv.tokens = new List<Token>();
                                            item_new_tfv.tokens.Add(new Token(polygon, polygon.FindVertexIndex(new_vtx_pos)));
                                            item_new_tfv.tokens.Add(new Token(poly_other, poly_other.FindVertexIndex(new_vtx_pos)));
                                            VertexInfo new_vtx_tri_info = dict.FindVertexByPos(new_vtx_pos);
                                            for (int ni = 0; ni < new_vtx_tri_info.tokens.Count; ++ni)
                                            {
                                                item_new_tfv.tokens.Add(new_vtx_tri_info.tokens[ni]);
                                            }
                                            transformed_vertices_.Add(item_new_tfv);
                                            break;
                                        }
                                    }
                                    if (did_split) break;
                                }
                            }
                            if (did_split) break;
                        }
                    }
                }
            }
        }
    }
}
