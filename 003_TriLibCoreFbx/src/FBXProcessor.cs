/*
 * Builds an FBXDocument from a parsed FBX node tree. Process runs fixed stages in order: it checks
 * the header version, reads axis, unit and time settings, stores per-class property templates, and
 * builds every supported object under Objects into a dictionary keyed by id. It then links those
 * objects through the Connections rows. The later passes walk those links: animation stacks become
 * per-model position, rotation and scale curves plus blend-shape weight curves, skin clusters
 * become bone indices, bind poses and per-control-point weights, and polygons are split into
 * per-material geometries with deduplicated vertices. Positions, rotations and normals go through
 * TransformVector or TransformQuaternion, which apply the file unit scale, the loader scale factor
 * and a handedness conversion for left-handed files. All methods share the _document field, which
 * Process creates first, and loader options decide which object classes are built at all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TriLibCore.Fbx.Reader;
using TriLibCore.Extensions;
using TriLibCore.General;
using TriLibCore.Interfaces;
using TriLibCore.Utils;
using UnityEngine;
using Object = TriLibCore.Fbx.FBXObject;

namespace TriLibCore.Fbx
{
    /// <summary>Represents an FBX processor.</summary>
    public class FBXProcessor
    {
        /// <summary>
        /// Name of the child node under a Definitions ObjectType entry that holds the default
        /// property rows. Each Process* method steps into it when it is called with objectId -1,
        /// which is how templates are told apart from real objects.
        /// </summary>
        private const string PropertiesTemplateName = "PropertyTemplate";
        /// <summary>
        /// Name of the property-list child node. Each row in it carries the property name at
        /// Data[0], a type name at Data[1] and the value from Data[4] onward, which is why the
        /// property readers below index those slots.
        /// </summary>
        private const string PropertiesName = "Properties70";

        /// <summary>The processed document.</summary>
        private FBXDocument _document;
        
        /// <summary>The FBX reader.</summary>
        private readonly FbxReader _reader;

        /// <summary>Creates an instance of the <see cref="FBXProcessor"/> class.</summary>
        /// <param name="reader">The parent reader.</param>
        public FBXProcessor(FbxReader reader)
        {
            // The reader supplies the AssetLoaderContext whose options gate almost every stage,
            // and it receives the progress updates from Process.
            _reader = reader;
        }

        /// <summary>Processes the FBX file.</summary>
        /// <param name="rootNode">The root node of the FBX file.</param>
        /// <param name="isBinary">Is this data in binary format?</param>
        /// <returns>The loaded FBX model.</returns>
        public IModel Process(FBXNode rootNode, bool isBinary)
        {
            // A new document is made for each call, and every later stage writes into this field.
            // Calling Process again therefore drops the previous result, and the helper methods
            // always work on the document of the current call.
            _document = new FBXDocument
            {
                IsBinary = isBinary
            };
            // Runs first so that the version validation can stop processing before any objects are
            // built.
            ProcessHeaderExtension(rootNode);
            // Progress values rise in fixed steps between 0.55 and 1. The optional stages below
            // report their step only when they actually run.
            _reader.UpdateLoadingPercentage(0.55f);
            
            // Must run before ProcessConnections, which derives the root orientation from these
            // settings, and before the animation and geometry passes, which read the time mode,
            // unit scale and coordinate system.
            ProcessGlobalSettings(rootNode);
            _reader.UpdateLoadingPercentage(0.60f);
            
            // Templates are stored on the document as the ...Definition objects before the real
            // objects of the same classes are created.
            ProcessDefinitions(rootNode);
            _reader.UpdateLoadingPercentage(0.65f);
            
            // Builds every supported object into an id-keyed dictionary. ProcessConnections can
            // only resolve ids that were added here, so objects that are disabled by options or
            // dropped as duplicates cannot be linked later.
            ProcessObjects(rootNode);
            _reader.UpdateLoadingPercentage(0.70f);
            
            // Links children to parents. Every pass below walks the lists this step fills (layers,
            // curve-node bindings, deformers, shape keys, materials, parents), so none of them can
            // move in front of it.
            ProcessConnections(rootNode);
            if (_reader.AssetLoaderContext.Options.ImportAnimations)
            {
                _reader.UpdateLoadingPercentage(0.75f);
                // Needs the stack → layer → curve node → curve chain that ProcessConnections
                // built. Without ImportAnimations no stacks exist, so skipping this call loses
                // nothing.
                ProcessAnimations();
            }

            // The condition matches the one under which ProcessObjects and ProcessDefinitions
            // create deformers, so this pass only runs when deformers can exist.
            if (_reader.AssetLoaderContext.Options.AnimationType != AnimationType.None || _reader.AssetLoaderContext.Options.ImportBlendShapes)
            {
                _reader.UpdateLoadingPercentage(0.80f);	
                // Assigns per-model bone indices and fills per-control-point weights and bind
                // poses from the skin clusters linked to each model's geometry.
                PostProcessDeformers();
            }
            if (_reader.AssetLoaderContext.Options.ImportMeshes)
            {
                _reader.UpdateLoadingPercentage(0.85f);
                // Splits polygon data into per-material index buffers. Only models that are linked
                // to a mesh geometry are touched.
                PostProcessGeometries();
            }
            _reader.UpdateLoadingPercentage(0.95f);
            // Runs last and without conditions. Root models already carry the document orientation
            // added during connections, and here the unit scale and handedness conversion are
            // applied once to every model's local transform.
            PostProcessModels();
            _reader.UpdateLoadingPercentage(1f);
            // The document is the returned model. Callers read its Models, Objects and Animations
            // lists.
            return _document;
        }

        /// <summary>Processes the header extension.</summary>
        /// <param name="node">The header extension node.</param>
        private void ProcessHeaderExtension(FBXNode node)
        {
            // A missing header or version node leaves Version unset, and the validation below is
            // then skipped entirely.
            var headerExtensionNode = node.GetNodeByName("FBXHeaderExtension");
            if (headerExtensionNode != null)
            {
                var versionNode = headerExtensionNode.GetNodeByName("FBXVersion");
                if (versionNode != null)
                {
                    // Convert.ToInt32 accepts whatever boxed numeric type the parser produced for
                    // Data[0].
                    _document.Version = Convert.ToInt32(versionNode.Data[0]);
                    // The file's version number is compared directly against 7000: for example
                    // 7400 passes and 6100 fails the validation.
                    Utils.Validation.Validate(_document.Version >= 7000, "Only files generated with FBX SDK prior to version 7 can be loaded.", true);
                }
            }
        }
        
        /// <summary>Processes the global settings.</summary>
        /// <param name="node">The global settings node.</param>
        private void ProcessGlobalSettings(FBXNode node)
        {
            // Defaults that stay in effect when the file omits a setting: unit factor 1 (which
            // GetDocumentScale turns into 0.01), Y up with a positive sign, even front parity and
            // a right-handed system.
            _document.GlobalSettings = new FBXGlobalSettings
            {
                UnitScaleFactor = 1f,
                UpAxis = FBXUpVector.YAxis,
                UpAxisSign = 1,
                FrontAxis = FBXFrontVector.ParityEven,
                FrontAxisSign = 1,
                CoordAxis = FBXCoordSystem.RightHanded,
                CoordAxisSign = 1
            };
            // The settings node is looked up at the root first. Only when it is absent is the same
            // name searched under Objects.
            var globalSettingsNode = node.GetNodeByName("GlobalSettings");
            if (globalSettingsNode == null)
            {
                var objectsNode = node.GetNodeByName("Objects");
                if (objectsNode != null)
                {
                    globalSettingsNode = objectsNode.GetNodeByName("GlobalSettings");
                }
            }
            // With no settings node, or no property list under it, the null-conditional chain
            // yields null and all defaults above are kept.
            var properties70Node = globalSettingsNode?.GetNodeByName(PropertiesName);
            var allNodes = properties70Node?.GetAllNodes();
            if (allNodes != null)
            {
                foreach (var propertyNode in allNodes)
                {
                    // Each row's name selects a field, and names not listed are ignored. Every
                    // case reads its value from Data[4].
                    var key = (string)propertyNode.Data[0];
                    switch (key)
                    {
                        case "UnitScaleFactor":
                        {
                            // Invariant culture makes a textual value such as "2.54" parse the
                            // same whatever the system locale is.
                            _document.GlobalSettings.UnitScaleFactor = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                            break;
                        }
                        case "UpAxis":
                        {
                            // The stored integer is cast straight to the enum with no range check.
                            // GetDocumentOrientation later uses it as an index.
                            _document.GlobalSettings.UpAxis = (FBXUpVector)Convert.ToInt32(propertyNode.Data[4]);
                            break;
                        }
                        case "UpAxisSign":
                        {
                            _document.GlobalSettings.UpAxisSign = Convert.ToInt32(propertyNode.Data[4]);
                            break;
                        }
                        case "FrontAxis":
                        {
                            _document.GlobalSettings.FrontAxis = (FBXFrontVector)Convert.ToInt32(propertyNode.Data[4]);
                            break;
                        }
                        case "FrontAxisSign":
                        {
                            _document.GlobalSettings.FrontAxisSign = Convert.ToInt32(propertyNode.Data[4]);
                            break;
                        }
                        case "CoordAxis":
                        {
                            _document.GlobalSettings.CoordAxis = (FBXCoordSystem)Convert.ToInt32(propertyNode.Data[4]);
                            break;
                        }
                        case "CoordAxisSign":
                        {
                            _document.GlobalSettings.CoordAxisSign = Convert.ToInt32(propertyNode.Data[4]);
                            break;
                        }
                        case "TimeMode":
                        {
                            // TimeMode picks the frame rate in ProcessAnimations. CustomFrameRate
                            // is consulted only when this is the custom mode.
                            _document.GlobalSettings.TimeMode = (FBXMode)Convert.ToInt32(propertyNode.Data[4]);
                            break;
                        }
                        case "CustomFrameRate":
                        {
                            _document.GlobalSettings.CustomFrameRate = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                            break;
                        }
                        case "TimeSpanStart":
                        {
                            // The span bounds are in FBX time units (see ConvertFromFBXTime) and
                            // are kept as 64-bit integers.
                            _document.GlobalSettings.TimeSpanStart = Convert.ToInt64(propertyNode.Data[4]);
                            break;
                        }
                        case "TimeSpanStop":
                        {
                            _document.GlobalSettings.TimeSpanStop = Convert.ToInt64(propertyNode.Data[4]);
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>Processes the connections between the objects.</summary>
        /// <param name="node">The connections between the objects.</param>
        private void ProcessConnections(FBXNode node)
        {
            // Each child of Connections is one link row: Data[0] is the link kind, Data[1] the
            // child id, Data[2] the parent id and, for property links, Data[3] the property name.
            var connectionsNodes = node.GetNodeByName("Connections")?.GetAllNodes();
            if (connectionsNodes != null)
            {
                // Computed once outside the loop because it depends only on the global settings.
                var documentOrientation = GetDocumentOrientation();
                foreach (var connectionNode in connectionsNodes)
                {
                    var childUniqueID = Convert.ToInt64(connectionNode.Data[1]);
                    // Objects skipped by ProcessObjects because of loader options are absent from
                    // the dictionary. Links to them are logged and dropped instead of failing.
                    var child = _document.GetObjectById(childUniqueID);
                    if (child == null)
                    {
                        ReaderBase.WriteLog("Cannot find object with id:" + childUniqueID);
                        continue;
                    }
                    var parentUniqueID = Convert.ToInt64(connectionNode.Data[2]);
                    // Parent id 0 stands for the scene root. Only models react to it: they get the
                    // document as parent, and the document orientation is multiplied in front of
                    // their local rotation. This makes the axis conversion happen once, at the top
                    // of each hierarchy, while nested models inherit it through their parents.
                    if (parentUniqueID == 0)
                    {
                        if (child is FBXModel model)
                        {
                            model.Parent = _document;
                            model.LocalRotation = documentOrientation * model.LocalRotation;
                        }
                    }
                    else
                    {
                        var parent = _document.GetObjectById(parentUniqueID);
                        if (parent == null)
                        {
                            ReaderBase.WriteLog("Cannot find object with id:" + parentUniqueID);
                        }
                        else
                        {
                            // OO rows attach whole objects and OP rows attach to a named property
                            // of the parent. Rows of any other kind fall through without effect.
                            switch (connectionNode.Data[0])
                            {
                                case "OO":
                                {
                                    // The branches are tested in order, so each child/parent type
                                    // pair reaches at most one of them. Pairs not listed are
                                    // ignored without a log entry.
                                    if (child.ObjectType == FBXObjectType.Model && parent.ObjectType == FBXObjectType.Model)
                                    {
                                        ((FBXModel)child).Parent = (FBXModel)parent;
                                    }
                                    else if (child.ObjectType == FBXObjectType.BlendShapeGeometry && parent.ObjectType == FBXObjectType.BlendShapeSubDeformer)
                                    {
                                        // A shape geometry becomes the next key of its blend-shape
                                        // channel. Key order is connection order, and
                                        // PostProcessGeometryVertices pairs that order index by
                                        // index with the channel's FullWeights.
                                        var blendShapeGeometryBinding = (FBXBlendShapeGeometryGroup)child;
                                        ((FBXBlendShapeSubDeformer)parent).Keys.Add(blendShapeGeometryBinding);
                                    }
                                    else if (child.ObjectType == FBXObjectType.Geometry && parent.ObjectType == FBXObjectType.Model)
                                    {
                                        var geometryGroup = (FBXGeometryGroup)child;
                                        var parentModel = (FBXModel)parent;
                                        // A model holds a single geometry, so a later geometry
                                        // link to the same model replaces the earlier one.
                                        parentModel.GeometryGroup = geometryGroup;
                                        // A geometry with an empty or null name takes the name of
                                        // the model it is attached to.
                                        if (string.IsNullOrEmpty(geometryGroup.Name))
                                        {
                                            geometryGroup.Name = parentModel.Name;
                                        }
                                    }
                                    else if (child.ObjectType == FBXObjectType.AnimationCurveNode && parent.ObjectType == FBXObjectType.AnimationLayer)
                                    {
                                        // The layer collects its curve nodes. ProcessAnimations
                                        // walks them per layer.
                                        var animationCurveNode = (FBXAnimationCurveNode)child;
                                        ((FBXAnimationLayer)parent).AnimationCurveNodes.Add(animationCurveNode);
                                    }
                                    else if (child.ObjectType == FBXObjectType.AnimationLayer && parent.ObjectType == FBXObjectType.AnimationStack)
                                    {
                                        // Layers are added in connection order. ProcessAnimations
                                        // re-sorts them by LayerId before blending.
                                        var animationLayer = (FBXAnimationLayer)child;
                                        ((FBXAnimationStack)parent).AnimationLayers.Add(animationLayer);
                                    }
                                    else if (child.ObjectType == FBXObjectType.Deformer && parent.ObjectType == FBXObjectType.Geometry)
                                    {
                                        // A deformer links to the geometry it deforms, and
                                        // PostProcessDeformers and PostProcessGeometryVertices
                                        // walk this list per geometry.
                                        var deformer = (FBXDeformer)child;
                                        ((FBXGeometryGroup)parent).Deformers.Add(deformer);
                                    }
                                    else if (child.ObjectType is FBXObjectType.SubDeformer or FBXObjectType.BlendShapeSubDeformer)
                                    {
                                        if (parent.ObjectType == FBXObjectType.Deformer)
                                        {
                                            // The parent must be a deformer. Any other parent type
                                            // is ignored for sub-deformer children.
                                            var subDeformer = (FBXSubDeformer)child;
                                            ((FBXDeformer)parent).SubDeformers.Add(subDeformer);
                                        }
                                    }
                                    else if (child.ObjectType == FBXObjectType.Model)
                                    {
                                        // A model under a sub-deformer is the bone that the
                                        // sub-deformer drives. This branch is reached only for
                                        // model children whose parent is not a model, because the
                                        // Model/Model case is tested first.
                                        if (parent.ObjectType == FBXObjectType.SubDeformer || parent.ObjectType == FBXObjectType.BlendShapeSubDeformer)
                                        {
                                            var model = (FBXModel)child;
                                            ((FBXSubDeformer)parent).Model = model;
                                        }
                                    }
                                    else if (child.ObjectType == FBXObjectType.Video && parent.ObjectType == FBXObjectType.Texture)
                                    {
                                        // The video carries the file path or embedded content that
                                        // the texture refers to.
                                        var video = (FBXVideo)child;
                                        ((FBXTexture)parent).Video = video;
                                    }
                                    else if (child.ObjectType == FBXObjectType.Texture && parent.ObjectType == FBXObjectType.LayeredTexture)
                                    {
                                        // Layered textures collect their member textures in
                                        // connection order through AddTexture.
                                        var texture = (FBXTexture)child;
                                        ((FBXLayeredTexture)parent).AddTexture(texture);
                                    }
                                    else if (child.ObjectType == FBXObjectType.Material && parent.ObjectType == FBXObjectType.Model)
                                    {
                                        var material = (FBXMaterial)child;
                                        var model = (FBXModel)parent;
                                        // The material list is created on first use, and materials
                                        // are appended in the order their links appear in
                                        // Connections.
                                        model.Materials ??= new List<IMaterial>();
                                        model.Materials.Add(material);
                                    }
                                    break;
                                }
                                case "OP":
                                {
                                    // OP rows are expected to carry the target property name at
                                    // Data[3].
                                    var property = (string)connectionNode.Data[3];
                                    if (child.ObjectType == FBXObjectType.AnimationCurve && parent.ObjectType == FBXObjectType.AnimationCurveNode)
                                    {
                                        var animationCurve = (FBXAnimationCurve)child;
                                        var animationCurveNode = (FBXAnimationCurveNode)parent;
                                        // One binding per channel curve. The property (for example
                                        // "d|X") names the component that the curve drives, and
                                        // ParseAnimationProperty later reduces it to "X".
                                        var animationCurveNodeBinding = new FBXAnimationCurveNodeBinding
                                        {
                                            Property = property,
                                            AnimationCurve = animationCurve
                                        };
                                        animationCurveNode.AnimationCurveNodeBindings.Add(animationCurveNodeBinding);
                                    }
                                    else if (child.ObjectType == FBXObjectType.AnimationCurveNode && parent.ObjectType == FBXObjectType.Model)
                                    {
                                        var animationCurveNode = (FBXAnimationCurveNode)child;
                                        var model = (FBXModel)parent;
                                        // The binding's property names the transform channel of
                                        // the model, such as "Lcl Translation". ProcessAnimations
                                        // matches exactly these strings.
                                        var animationCurveModelBinding = new FBXAnimationCurveModelBinding
                                        {
                                            AnimationCurveNode = animationCurveNode,
                                            Model = model,
                                            Property = property
                                        };
                                        animationCurveNode.AnimationCurveModelBindings.Add(animationCurveModelBinding);
                                    }
                                    else if (child.ObjectType == FBXObjectType.AnimationCurveNode && parent.ObjectType == FBXObjectType.Geometry)
                                    {
                                        var animationCurveNode = (FBXAnimationCurveNode)child;
                                        var geometryGroup = (FBXGeometryGroup)parent;
                                        // A curve node bound to a geometry drives a blend-shape
                                        // weight. Its property names the channel, and
                                        // ProcessAnimations turns it into a "blendShape.<name>"
                                        // curve.
                                        var animationCurveGeometryBinding = new FBXAnimationCurveGeometryBinding
                                        {
                                            AnimationCurveNode = animationCurveNode,
                                            Geometry = geometryGroup,
                                            Property = property
                                        };
                                        animationCurveNode.AnimationCurveGeometryBindings.Add(animationCurveGeometryBinding);
                                    }
                                    else if (child.ObjectType == FBXObjectType.Texture && parent.ObjectType == FBXObjectType.Material)
                                    {
                                        var texture = (FBXTexture)child;
                                        var material = (FBXMaterial)parent;
                                        var propertyTemp = property;
                                        // Only the part after the last '|' is kept, and then "Tex"
                                        // is appended. For example "Group|DiffuseColor" becomes
                                        // "DiffuseColorTex", and a name without '|' just gets the
                                        // suffix.
                                        var separatorTextIndex = propertyTemp.LastIndexOf('|');
                                        if (separatorTextIndex >= 0)
                                        {
                                            propertyTemp = propertyTemp.Substring(separatorTextIndex + 1);
                                        }
                                        material.AddProperty(propertyTemp + "Tex", texture);
                                    }
                                    else if (child.ObjectType == FBXObjectType.LayeredTexture && parent.ObjectType == FBXObjectType.Material)
                                    {
                                        var layeredTexture = (FBXLayeredTexture)child;
                                        var material = (FBXMaterial)parent;
                                        // The layered texture is stored under the full property
                                        // name plus "Tex", so "DiffuseColor" becomes
                                        // "DiffuseColorTex".
                                        material.AddProperty(property + "Tex", layeredTexture);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>Processes the FBX definitions.</summary>
        /// <param name="node">The definitions node.</param>
        private void ProcessDefinitions(FBXNode node)
        {
            // Definitions hold per-class default property templates. Entries without a
            // PropertyTemplate child are skipped by the check below.
            var definitionsNode = node.GetNodeByName("Definitions");
            if (definitionsNode != null)
            {
                var objectTypeNodes = definitionsNode.GetNodesByName("ObjectType");
                foreach (var objectTypeNode in objectTypeNodes)
                {
                    if (objectTypeNode.GetNodeByName(PropertiesTemplateName) != null)
                    {
                        // Data[0] holds the class name, and both the long and the short animation
                        // class names are accepted.
                        var definition = (string)objectTypeNode.Data[0];
                        // Templates have no real name or id. They are built with the name
                        // "Definition" and id -1, and -1 is what makes each Process* method step
                        // into the PropertyTemplate node.
                        var unnamed = "Definition";
                        switch (definition)
                        {
                            case "Model":
                            {
                                // The Model template is read regardless of options, unlike the
                                // classes below, which follow the same option gates that
                                // ProcessObjects uses for real objects.
                                var modelDefinition = ProcessModel(objectTypeNode, -1, unnamed, null);
                                _document.ModelDefinition = modelDefinition;
                                break;
                            }
                            case "Material":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportMaterials)
                                {
                                    var materialDefinition = ProcessMaterial(objectTypeNode, -1, unnamed, null);
                                    _document.MaterialDefinition = materialDefinition;
                                }
                                break;
                            }
                            case "Video":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportTextures)
                                {
                                    var videoDefinition = ProcessVideo(objectTypeNode, -1, unnamed, null);
                                    _document.VideoDefinition = videoDefinition;
                                }
                                break;
                            }
                            case "Texture":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportTextures)
                                {
                                    var textureDefinition = ProcessTexture(objectTypeNode, -1, unnamed, null);
                                    _document.TextureDefinition = textureDefinition;
                                }
                                break;
                            }
                            case "LayeredTexture":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportTextures)
                                {
                                    var texture = ProcessLayeredTexture(objectTypeNode, -1, unnamed, null);
                                    _document.TextureDefinition = texture;
                                }
                                break;
                            }
                            case "Geometry":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportMeshes)
                                {
                                    var geometryGroupDefinition = ProcessGeometryGroup(objectTypeNode, -1, unnamed, null);
                                    _document.GeometryGroupDefinition = geometryGroupDefinition;
                                }
                                break;
                            }
                            case "AnimStack":
                            case "AnimationStack":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportAnimations)
                                {
                                    var animationCurveDefinition = ProcessAnimationStack(objectTypeNode, -1, unnamed, null);
                                    _document.AnimationStackDefinition = animationCurveDefinition;
                                }
                                break;
                            }
                            case "AnimLayer":
                            case "AnimationLayer":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportAnimations)
                                {
                                    var animationLayerDefinition = ProcessAnimationLayer(objectTypeNode, -1, unnamed, null);
                                    _document.AnimationLayerDefinition = animationLayerDefinition;
                                }
                                break;
                            }
                            case "AnimCurve":
                            case "AnimationCurve":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportAnimations)
                                {
                                    var animationCurveDefinition = ProcessAnimationCurve(objectTypeNode, -1, unnamed, null);
                                    _document.AnimationCurveDefinition = animationCurveDefinition;
                                }
                                break;
                            }
                            case "AnimCurveNode":
                            case "AnimationCurveNode":
                            {
                                if (_reader.AssetLoaderContext.Options.ImportAnimations)
                                {
                                    var animationCurveNodeDefinition = ProcessAnimationCurveNode(objectTypeNode, -1, unnamed, null);
                                    _document.AnimationCurveNodeDefinition = animationCurveNodeDefinition;
                                }
                                break;
                            }
                            
                            case "Deformer":
                            {
                                // Deformer templates are skipped only when neither skinning nor
                                // blend shapes are wanted. The bare block that follows is the path
                                // taken otherwise.
                                if (_reader.AssetLoaderContext.Options.AnimationType == AnimationType.None && _reader.AssetLoaderContext.Options.ImportBlendShapes == false)
                                {
                                    break;
                                }
                                {
                                    var deformerCurveDefinition = ProcessDeformer(objectTypeNode, -1, unnamed, null);
                                    _document.DeformerDefinition = deformerCurveDefinition;
                                }
                                break;
                            }
                            case "SubDeformer":
                            {
                                // The same condition as for deformers, written the other way
                                // round: either feature enabled is enough.
                                if (_reader.AssetLoaderContext.Options.AnimationType != AnimationType.None || _reader.AssetLoaderContext.Options.ImportBlendShapes)
                                {
                                    var subDeformerCurveDefinition = ProcessSubDeformer(objectTypeNode, -1, unnamed, null);
                                    _document.SubDeformerDefinition = subDeformerCurveDefinition;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs a duplicate id and reports it as existing. Callers then keep the first object with
        /// that id and skip later ones, instead of letting Dictionary.Add throw.
        /// </summary>
        private bool ObjectExists(Dictionary<long, Object> objects, long id)
        {
            if (objects.ContainsKey(id))
            {
                ReaderBase.WriteLog(string.Format("Duplicated object:{0}", id));
                return true;
            }
            return false;
        }
        
        /// <summary>Processes the FBX objects.</summary>
        /// <param name="node">The objects node.</param>
        private void ProcessObjects(FBXNode node)
        {
            // Every created object is stored here by its id. Models also go into a list that keeps
            // file order, which the post-processing passes follow.
            var objects = new Dictionary<long, Object>();
            var models = new List<FBXModel>();
            var objectNode = node.GetNodeByName("Objects");
            if (objectNode != null)
            {
                var allNodes = objectNode.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var childNode in allNodes)
                    {
                        // Rows without data cannot carry an id and are skipped.
                        if (childNode.Data == null || childNode.Data.Length == 0)
                        {
                            continue;
                        }

                        // Row layout: Data[0] is the id, Data[1] the combined name and class,
                        // Data[2] a subtype such as Mesh, Shape, Cluster or BlendShapeChannel.
                        var objectId = Convert.ToInt64(childNode.Data[0]);
                        // If the name data has no separator, the class comes back null, matches no
                        // case below, and the row is ignored.
                        SplitObjectNameData((string)childNode.Data[1], out var name, out var objectClass);
                        var nodeType = (string)childNode.Data[2];
                        // Classes not listed in the cases fall through and are dropped.
                        switch (objectClass)
                        {
                            case "Model":
                            {
                                // Models are built regardless of loader options. Only duplicates
                                // are skipped.
                                if (ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var model = ProcessModel(childNode, objectId, name, nodeType);
                                objects.Add(model.Id, model);
                                models.Add(model);
                                break;
                            }
                            case "Material":
                            {
                                // The option check comes first, so disabled materials are never
                                // checked for, or logged as, duplicates.
                                if (!_reader.AssetLoaderContext.Options.ImportMaterials || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var material = ProcessMaterial(childNode, objectId, name, nodeType);
                                objects.Add(material.Id, material);
                                break;
                            }
                            case "Video":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportTextures || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var video = ProcessVideo(childNode, objectId, name, nodeType);
                                objects.Add(video.Id, video);
                                break;
                            }
                            case "Texture":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportTextures || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var texture = ProcessTexture(childNode, objectId, name, nodeType);
                                objects.Add(texture.Id, texture);
                                break;
                            }
                            case "LayeredTexture":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportTextures || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var texture = ProcessLayeredTexture(childNode, objectId, name, nodeType);
                                objects.Add(texture.Id, texture);
                                break;
                            }
                            case "Geometry":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportMeshes)
                                {
                                    continue;
                                }
                                // Geometry rows are split by subtype: Shape rows become
                                // blend-shape targets and Mesh rows become full meshes. Any other
                                // subtype is dropped.
                                if (nodeType == "Shape")
                                {
                                    if (ObjectExists(objects, objectId))
                                    {
                                        continue;
                                    }
                                    var geometryGroup = ProcessBlendShapeGeometryGroup(childNode, objectId, name, nodeType);
                                    objects.Add(geometryGroup.Id, geometryGroup);
                                }
                                else if (nodeType == "Mesh")
                                {
                                    if (ObjectExists(objects, objectId))
                                    {
                                        continue;
                                    }
                                    var geometryGroup = ProcessGeometryGroup(childNode, objectId, name, nodeType);
                                    objects.Add(geometryGroup.Id, geometryGroup);
                                }
                                break;
                            }
                            case "AnimStack":
                            case "AnimationStack":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportAnimations || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var animationStack = ProcessAnimationStack(childNode, objectId, name, nodeType);
                                objects.Add(animationStack.Id, animationStack);
                                // Stacks are also listed as the document's animations.
                                // ProcessAnimations iterates this list, so only stacks added here
                                // are ever sampled.
                                _document.Animations ??= new List<IAnimation>();
                                _document.Animations.Add(animationStack);
                                break;
                            }
                            case "AnimLayer":
                            case "AnimationLayer":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportAnimations || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var animationLayer = ProcessAnimationLayer(childNode, objectId, name, nodeType);
                                objects.Add(animationLayer.Id, animationLayer);
                                break;
                            }
                            case "AnimCurve":
                            case "AnimationCurve":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportAnimations || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var animationCurve = ProcessAnimationCurve(childNode, objectId, name, nodeType);
                                objects.Add(animationCurve.Id, animationCurve);
                                break;
                            }
                            case "AnimCurveNode":
                            case "AnimationCurveNode":
                            {
                                if (!_reader.AssetLoaderContext.Options.ImportAnimations || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var animationCurveNode = ProcessAnimationCurveNode(childNode, objectId, name, nodeType);
                                objects.Add(animationCurveNode.Id, animationCurveNode);
                                break;
                            }
                            case "Deformer":
                            {
                                // && binds tighter than ||, so this reads as "neither skinning nor
                                // blend shapes wanted, or a duplicate id".
                                if (_reader.AssetLoaderContext.Options.AnimationType == AnimationType.None && _reader.AssetLoaderContext.Options.ImportBlendShapes == false || ObjectExists(objects, objectId))
                                {
                                    continue;
                                }
                                var deformer = ProcessDeformer(childNode, objectId, name, nodeType);
                                objects.Add(deformer.Id, deformer);
                                break;
                            }
                            case "SubDeformer":
                            {
                                // A SubDeformer row is either a blend-shape channel or a skin
                                // cluster, and each is built only when its feature is enabled.
                                // Rows with any other subtype are dropped.
                                if (_reader.AssetLoaderContext.Options.ImportBlendShapes && nodeType == "BlendShapeChannel")
                                {
                                    if (ObjectExists(objects, objectId))
                                    {
                                        continue;
                                    }
                                    var subDeformer = ProcessBlendShapeSubDeformer(childNode, objectId, name, nodeType);
                                    objects.Add(subDeformer.Id, subDeformer);
                                }
                                // The two subtype tests cannot both match one row, so at most one
                                // sub-deformer is created per row.
                                if (_reader.AssetLoaderContext.Options.AnimationType != AnimationType.None && nodeType == "Cluster")
                                {
                                    if (ObjectExists(objects, objectId))
                                    {
                                        continue;
                                    }
                                    var subDeformer = ProcessSubDeformer(childNode, objectId, name, nodeType);
                                    objects.Add(subDeformer.Id, subDeformer);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // Both collections are published after the scan. Models keeps file order, which the
            // deformer, geometry and model passes follow.
            _document.Objects = objects;
            _document.Models = models;
        }
        

        /// <summary>Retrieves a 4x4 matrix from a property value.</summary>
        /// <param name="value">The property value.</param>
        /// <returns>The loaded 4x4 matrix.</returns>
        private Matrix4x4 Matrix4x4FromProperty(object value)
        {
            // Expects at least 16 values. Unity's Matrix4x4 integer indexer is column-major (index
            // = row + column × 4), so file elements 0-3 fill the first column, 4-7 the second, and
            // so on. Elements 12, 13 and 14 end up in the translation column.
            var matrixRawValues = (object[]) value;
            return new Matrix4x4
            {
                [0] = Convert.ToSingle(matrixRawValues[0], CultureInfo.InvariantCulture),
                [1] = Convert.ToSingle(matrixRawValues[1], CultureInfo.InvariantCulture),
                [2] = Convert.ToSingle(matrixRawValues[2], CultureInfo.InvariantCulture),
                [3] = Convert.ToSingle(matrixRawValues[3], CultureInfo.InvariantCulture),
                [4] = Convert.ToSingle(matrixRawValues[4], CultureInfo.InvariantCulture),
                [5] = Convert.ToSingle(matrixRawValues[5], CultureInfo.InvariantCulture),
                [6] = Convert.ToSingle(matrixRawValues[6], CultureInfo.InvariantCulture),
                [7] = Convert.ToSingle(matrixRawValues[7], CultureInfo.InvariantCulture),
                [8] = Convert.ToSingle(matrixRawValues[8], CultureInfo.InvariantCulture),
                [9] = Convert.ToSingle(matrixRawValues[9], CultureInfo.InvariantCulture),
                [10] = Convert.ToSingle(matrixRawValues[10], CultureInfo.InvariantCulture),
                [11] = Convert.ToSingle(matrixRawValues[11], CultureInfo.InvariantCulture),
                [12] = Convert.ToSingle(matrixRawValues[12], CultureInfo.InvariantCulture),
                [13] = Convert.ToSingle(matrixRawValues[13], CultureInfo.InvariantCulture),
                [14] = Convert.ToSingle(matrixRawValues[14], CultureInfo.InvariantCulture),
                [15] = Convert.ToSingle(matrixRawValues[15], CultureInfo.InvariantCulture)
            };
        }
        
        /// <summary>Retrieves an animation float array from a property value.</summary>
        /// <param name="array">The property value array.</param>
        /// <returns>The loaded animation float array.</returns>
        private static float[] AnimationFloatArrayFromProperty(object[] array)
        {
            // The result always has at least two entries, so a curve always spans two keys. For
            // example [5] becomes [5, 5], an empty input becomes [0, 0], and [1, 2, 3] is copied
            // unchanged.
            var floatArray = new float[array.Length < 2 ? 2 : array.Length];
            for (var i = 0; i < array.Length; i++)
            {
                floatArray[i] = Convert.ToSingle(array[i], CultureInfo.InvariantCulture);
            }
            // The single value is duplicated so that the padded curve is constant.
            if (array.Length < 2)
            {
                floatArray[1] = floatArray[0];
            }
            return floatArray;
        }

        /// <summary>Retrieves a float array from a property value.</summary>
        /// <param name="value">The property value array.</param>
        /// <returns>The loaded float array.</returns>
        private static float[] FloatArrayFromProperty(object value)
        {
            // The cast throws if the value is not an object array. Each element is converted with
            // invariant culture, so both strings and any boxed numeric type are accepted.
            object[] floatRawValues = (object[])value;
            var result = new float[floatRawValues.Length];
            for (var i = 0; i < floatRawValues.Length; i++)
            {
                result[i] = Convert.ToSingle(floatRawValues[i], CultureInfo.InvariantCulture);
            }
            return result;
        }
        
        /// <summary>Retrieves an int array from a property value.</summary>
        /// <param name="value">The property value array.</param>
        /// <returns>The loaded int array.</returns>
        private static int[] IntArrayFromProperty(object value)
        {
            // Same pattern as FloatArrayFromProperty, converting each element to Int32.
            var rawValues = (object[])value;
            var result = new int[rawValues.Length];
            for (var i = 0; i < rawValues.Length; i++)
            {
                result[i] = Convert.ToInt32(rawValues[i]);
            }
            return result;
        }
        
        /// <summary>Retrieves an animation long array from a property value.</summary>
        /// <param name="array">The property value array.</param>
        /// <returns>The loaded animation long array.</returns>
        private static long[] AnimationLongArrayFromProperty(object[] array)
        {
            // Pads the time array the same way the float version pads values: [t] becomes [t, time
            // of one second], and an empty input becomes [0, one second].
            var longArray = new long[array.Length < 2 ? 2 : array.Length];
            for (var i = 0; i < array.Length; i++)
            {
                longArray[i] = Convert.ToInt64(array[i]);
            }
            if (array.Length < 2)
            {
                // The added key lies one second (46186158000 units) into the timeline. Paired with
                // the duplicated value, a one-key curve becomes a constant two-key curve, and the
                // sort in ProcessAnimationCurve orders the two keys.
                longArray[1] = ConvertToFBXTime(1f);
            }
            return longArray;
        }

        /// <summary>Retrieves a long array from a property value.</summary>
        /// <param name="value">The property value array.</param>
        /// <returns>The loaded long array.</returns>
        private static long[] LongArrayFromProperty(object value)
        {
            // Same pattern again, converting each element to Int64.
            object[] longRawValues = (object[])value;
            var result = new long[longRawValues.Length];
            for (var i = 0; i < longRawValues.Length; i++)
            {
                result[i] = Convert.ToInt64(longRawValues[i]);
            }
            return result;
        }

        /// <summary>Retrieves a 3D vector from a property value.</summary>
        /// <param name="property">The property node.</param>
        /// <returns>The loaded 3D vector.</returns>
        private static Vector3 MatrixFromProperty(FBXNode property)
        {
            // Reads the three values of a property row at Data[4..6], as used for the translation,
            // rotation and scaling rows of models.
            float x = Convert.ToSingle(property.Data[4], CultureInfo.InvariantCulture);
            float y = Convert.ToSingle(property.Data[5], CultureInfo.InvariantCulture);
            float z = Convert.ToSingle(property.Data[6], CultureInfo.InvariantCulture);
            return new Vector3(x, y, z);
        }

        /// <summary>Retrieves a color from a property value.</summary>
        /// <param name="values">The property values.</param>
        /// <returns>The loaded color.</returns>
        private static Color ColorFromProperty(object[] values)
        {
            // Reads RGB from Data[4..6]. The three-argument Unity Color constructor sets alpha to
            // 1.
            float r = Convert.ToSingle(values[4], CultureInfo.InvariantCulture);
            float g = Convert.ToSingle(values[5], CultureInfo.InvariantCulture);
            float b = Convert.ToSingle(values[6], CultureInfo.InvariantCulture);
            return new Color(r, g, b);
        }
        
        /// <summary>Retrieves a 2D vector from a property value.</summary>
        /// <param name="values">The property values.</param>
        /// <returns>The loaded 2D vector.</returns>
        private static Vector2 Vector2FromProperty(object[] values)
        {
            // Takes Data[0] and Data[1] rather than Data[4..], because it is used on plain child
            // nodes, not on property rows.
            float x = Convert.ToSingle(values[0], CultureInfo.InvariantCulture);
            float y = Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
            return new Vector2(x, y);
        }
        
        /// <summary>Retrieves a 3D vector from a property value.</summary>
        /// <param name="values">The property values.</param>
        /// <returns>The loaded 3D vector.</returns>
        private static Vector3 Vector3FromProperty(object[] values)
        {
            // The same slots as MatrixFromProperty, but read from a raw data array instead of a
            // node.
            float x = Convert.ToSingle(values[4], CultureInfo.InvariantCulture);
            float y = Convert.ToSingle(values[5], CultureInfo.InvariantCulture);
            float z = Convert.ToSingle(values[6], CultureInfo.InvariantCulture);
            return new Vector3(x, y, z);
        }
        
        /// <summary>Retrieves a 4D vector from a property value.</summary>
        /// <param name="values">The property values.</param>
        /// <returns>The loaded 4D vector.</returns>
        private static Vector4 Vector4FromProperty(object[] values)
        {
            // Reads four values from Data[4..7], such as the texture cropping rectangle.
            float x = Convert.ToSingle(values[4], CultureInfo.InvariantCulture);
            float y = Convert.ToSingle(values[5], CultureInfo.InvariantCulture);
            float z = Convert.ToSingle(values[6], CultureInfo.InvariantCulture);
            float w = Convert.ToSingle(values[7], CultureInfo.InvariantCulture);
            return new Vector4(x, y, z, w);
        }
        
        /// <summary>Splits the object name and type.</summary>
        /// <param name="nameData">The object name and type input data.</param>
        /// <param name="name">The loaded object name.</param>
        /// <param name="type">The loaded object type.</param>
        private void SplitObjectNameData(string nameData, out string name, out string type)
        {
            // Text files write "Class::Name", while binary files write the name, a two-character
            // binary separator and then the class, so the two halves swap roles. For example, text
            // "Model::Cube" gives class Model and name Cube, and binary "Cube" + separator +
            // "Model" gives the same result.
            var separatorIndex = nameData.IndexOf(_document.IsBinary ? "\0\u0001" : "::", StringComparison.Ordinal);
            if (separatorIndex >= 0)
            {
                var firstPart = nameData.Substring(0, separatorIndex);
                // Both separators are two characters long, so the second part always starts two
                // characters after the match.
                var secondPart = nameData.Substring(separatorIndex + 2);
                type = _document.IsBinary ? secondPart : firstPart;
                name = _document.IsBinary ? firstPart : secondPart;
            }
            else
            {
                // With no separator both outputs are null, and ProcessObjects drops the row
                // because a null class matches no case.
                type = null;
                name = null;
            }
        }
        
        /// <summary>Retrieves the document orientation.</summary>
        private Quaternion GetDocumentOrientation()
        {
            // The up-axis enum value is used directly as an index into MathUtils.Axis and is
            // multiplied by its sign.
            var documentUpAxisInt = (int)_document.GlobalSettings.UpAxis;
            var documentUpVector = MathUtils.Axis[documentUpAxisInt] * _document.GlobalSettings.UpAxisSign;
            // The front axis is derived from the up index: even parity steps two axes on, odd
            // parity one, modulo 3. For example, up index 1 gives front index 0 for even parity
            // ((1+2)%3) and 2 for odd parity ((1+1)%3).
            var documentFrontAxisInt = (_document.GlobalSettings.FrontAxis == FBXFrontVector.ParityEven ? documentUpAxisInt + 2 : documentUpAxisInt + 1) % 3;
            var documentFrontAxis = MathUtils.Axis[documentFrontAxisInt] * _document.GlobalSettings.FrontAxisSign;
            // For left-handed files both axes go through the same point conversion that
            // TransformVector applies to vertices, so the orientation matches the converted
            // geometry.
            if (_document.GlobalSettings.CoordAxis == FBXCoordSystem.LeftHanded)
            {
                documentFrontAxis = RightHandToLeftHandConverter.ConvertPoint(documentFrontAxis);
                documentUpVector = RightHandToLeftHandConverter.ConvertPoint(documentUpVector);
            }
            // LookRotation yields the rotation whose forward is the front axis and whose up is the
            // up vector. ProcessConnections applies it to root models.
            return Quaternion.LookRotation(documentFrontAxis, documentUpVector);
        }
        
        /// <summary>Retrieves the document custom scale.</summary>
        private float GetDocumentScale()
        {
            // For example, UnitScaleFactor 1 gives 0.01 and UnitScaleFactor 100 gives 1.
            // TransformVector applies this value only when UseFileScale is set.
            return _document.GlobalSettings.UnitScaleFactor / 100f;
        }
        
        /// <summary>Transforms a vector using the document's coordinate system.</summary>
        /// <param name="geometricMatrix">The geometric matrix.</param>
        /// <param name="scale">The document scale.</param>
        /// <param name="vertex">The vertex data.</param>
        /// <param name="isNormal">Specifies if the vertex data is a normal.</param>
        private Vector3 TransformVector(Matrix4x4 geometricMatrix, float scale, Vector3 vertex, bool isNormal = false)
        {
            // The geometric matrix can move points, so normals skip it. An identity matrix is
            // skipped as well, which avoids a multiply that changes nothing.
            if (!geometricMatrix.isIdentity && !isNormal)
            {
                vertex = geometricMatrix.MultiplyPoint(vertex);
            }
            // File scale is optional, while the loader's ScaleFactor below is always applied. For
            // example, a unit factor of 2.54 with UseFileScale on and ScaleFactor 1 turns (100, 0,
            // 0) into (2.54, 0, 0).
            if (_reader.AssetLoaderContext.Options.UseFileScale)
            {
                vertex *= scale;
            }
            vertex *= _reader.AssetLoaderContext.Options.ScaleFactor;
            // The handedness conversion comes last, after scaling, just as TransformQuaternion
            // converts the matching rotations.
            if (_document.GlobalSettings.CoordAxis == FBXCoordSystem.LeftHanded)
            {
                vertex = RightHandToLeftHandConverter.ConvertPoint(vertex);
            }
            return vertex;
        }
        
        /// <summary>Transforms a quaternion using the document's coordinate system.</summary>
        /// <param name="quaternion">The quaternion to be tansformed.</param>
        private Quaternion TransformQuaternion(Quaternion quaternion)
        {
            // Right-handed files pass rotations through unchanged. Only left-handed files are
            // converted.
            if (_document.GlobalSettings.CoordAxis == FBXCoordSystem.LeftHanded)
            {
                quaternion = RightHandToLeftHandConverter.ConvertRotation(quaternion);
            }
            return quaternion;
        }
        
        /// <summary>Processes the animations.</summary>
        private void ProcessAnimations()
        {
            // Only stacks registered by ProcessObjects are processed. If there are none, the
            // method does nothing.
            var animations = _document.Animations;
            if (animations != null)
            {
                // The time mode becomes the stack frame rate, which is used as the sampling step
                // when curves are resampled. The custom mode uses CustomFrameRate when it is
                // positive and finite, and otherwise 30. Modes not listed also fall back to 30.
                var mode = _document.GlobalSettings.TimeMode;
                float frameRate;
                switch (mode)
                {
                    case FBXMode.Frames120:
                        frameRate = 120f;
                        break;
                    case FBXMode.Frames100:
                        frameRate = 100f;
                        break;
                    case FBXMode.Frames60:
                        frameRate = 60f;
                        break;
                    case FBXMode.Frames50:
                        frameRate = 50f;
                        break;
                    case FBXMode.Frames48:
                        frameRate = 48f;
                        break;
                    case FBXMode.Frames30Drop:
                        frameRate = 30f;
                        break;
                    case FBXMode.eNTSCDropFrame:
                        frameRate = 29.97f;
                        break;
                    case FBXMode.eNTSCFullFrame:
                        frameRate = 29.97f;
                        break;
                    case FBXMode.ePAL:
                        frameRate = 25f;
                        break;
                    case FBXMode.eFrames24:
                        frameRate = 24f;
                        break;
                    case FBXMode.eFrames1000:
                        frameRate = 1000f;
                        break;
                    case FBXMode.eFilmFullFrame:
                        frameRate = 23.976f;
                        break;
                    case FBXMode.eCustom:
                        frameRate = _document.GlobalSettings.CustomFrameRate > 0f && !float.IsInfinity(_document.GlobalSettings.CustomFrameRate) ? _document.GlobalSettings.CustomFrameRate : 30f;
                        break;
                    case FBXMode.eFrames96:
                        frameRate = 96f;
                        break;
                    case FBXMode.eFrames72:
                        frameRate = 72f;
                        break;
                    case FBXMode.eFrames59dot94:
                        frameRate = 59.94f;
                        break; 
                    default:
                        frameRate = 30f;
                        break;
                }
                // The unit scale is computed once for all stacks. It is used on the decomposed
                // positions at the end of each stack.
                var scale = GetDocumentScale();
                foreach (FBXAnimationStack animationStack in animations)
                {
                    animationStack.FrameRate = frameRate;
                    // A fresh map per stack holds, for each animated model, its transform channels
                    // at every key time.
                    animationStack.AnimatedModels = new FBXAnimatedModels();
                    // Layers are sorted by LayerId so that UpdateMatrix blends them in that order:
                    // each later layer adds to, overrides or lerps from what the earlier layers
                    // left.
                    animationStack.AnimationLayers.Sort((a, b) => a.LayerId.CompareTo(b.LayerId));
                    foreach (var animationLayer in animationStack.AnimationLayers)
                    {
                        foreach (var animationCurveNode in animationLayer.AnimationCurveNodes)
                        {
                            // Each curve of a curve node drives one component. Every model bound
                            // to the same node receives that curve's keys, so one curve node can
                            // animate several models.
                            foreach (var animationCurveNodeBinding in animationCurveNode.AnimationCurveNodeBindings)
                            {
                                var animationCurve = animationCurveNodeBinding.AnimationCurve;
                                // Reduces the curve property to the component letter, for example
                                // "d|Y" to "Y", which UpdateMatrix switches on.
                                var propertyRaw = ParseAnimationProperty(animationCurveNodeBinding.Property);
                                foreach (var animationCurveModelBinding in animationCurveNode.AnimationCurveModelBindings)
                                {
                                    var model = animationCurveModelBinding.Model;
                                    // Each model's per-time matrices are created on first use and
                                    // shared by all curves and layers that touch that model.
                                    if (!animationStack.AnimatedModels.TryGetValue(model, out var animatedMatricesList))
                                    {
                                        animatedMatricesList = new FBXAnimatedMatrices();
                                        animationStack.AnimatedModels.Add(model, animatedMatricesList);
                                    }
                                    // The start is the latest of LocalStart, ReferenceStart and
                                    // the curve's first key. For example, LocalStart 10,
                                    // ReferenceStart 0 and a first key at 5 give a start of 10,
                                    // and keys are then stored relative to it.
                                    var startTime = Math.Max(Math.Max(animationStack.LocalStart, animationStack.ReferenceStart), animationCurve.KeyTime[0]);
                                    // The stop is the larger of the local and reference stop. When
                                    // both are 0, the curve's last key time is used instead.
                                    var stopTime = Math.Max(animationStack.LocalStop, animationStack.ReferenceStop);
                                    if (stopTime == 0)
                                    {
                                        stopTime = animationCurve.KeyTime[animationCurve.KeyTime.Length - 1];
                                    }
                                    IList<long> animationKeyTimes;
                                    IList<float> animationKeyValuesFloat;
                                    // Resampling applies only to curves that had more than one raw
                                    // key. Curves that were padded from a single key keep their
                                    // two keys.
                                    if (_reader.AssetLoaderContext.Options.ResampleAnimations && animationCurve.HasMultiKeys)
                                    {
                                        ResampleCurve(startTime, stopTime, frameRate, animationCurve, out animationKeyTimes, out animationKeyValuesFloat);
                                    }
                                    else
                                    {
                                        // Without resampling, raw keys are copied up to stopTime
                                        // and shifted so that startTime maps to 0. The loop stops
                                        // at the first key beyond stopTime because the keys were
                                        // sorted in ProcessAnimationCurve.
                                        animationKeyTimes = new List<long>(animationCurve.KeyTime.Length);
                                        animationKeyValuesFloat = new List<float>(animationCurve.KeyTime.Length);
                                        for (var i = 0; i < animationCurve.KeyTime.Length; i++)
                                        {
                                            var time = animationCurve.KeyTime[i];
                                            if (time > stopTime)
                                            {
                                                break;
                                            }
                                            animationKeyTimes.Add(time - startTime);
                                            animationKeyValuesFloat.Add(animationCurve.KeyValueFloat[i]);
                                        }
                                    }
                                    // The model binding's property picks the transform channel,
                                    // while propertyRaw from the curve binding picks the component
                                    // inside it.
                                    var property = animationCurveModelBinding.Property;
                                    for (var index = 0; index < animationKeyTimes.Count; ++index)
                                    {
                                        var keyTimeLong = animationKeyTimes[index];
                                        var keyValue = animationKeyValuesFloat[index];
                                        // Keys from different curves that fall on the same
                                        // relative time share one FBXMatrices entry. This way the
                                        // X, Y and Z curves of a translation combine into one
                                        // vector per time.
                                        if (!animatedMatricesList.TryGetValue(keyTimeLong, out var targetMatrices))
                                        {
                                            targetMatrices = new FBXMatrices(model);
                                            animatedMatricesList.Add(keyTimeLong, targetMatrices);
                                        }
                                        // Only the transform channels listed here are applied.
                                        // Keys for any other model property create a matrices
                                        // entry but leave it unchanged.
                                        switch (property)
                                        {
                                            case "Lcl Translation":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.LclTranslation, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "RotationOffset":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.RotationOffset, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "RotationPivot":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.RotationPivot, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "PreRotation":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.PreRotation, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "Lcl Rotation":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.LclRotation, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "PostRotation":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.PostRotation, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "ScalingOffset":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.ScalingOffset, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "ScalingPivot":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.ScalingPivot, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                            case "Lcl Scaling":
                                            {
                                                UpdateMatrix(targetMatrices, FBXMatrixType.LclScaling, propertyRaw, animationLayer, keyValue);
                                                break;
                                            }
                                        }
                                    }
                                }
                                // Geometry bindings drive blend-shape weights. Every model that
                                // uses this geometry gets a curve named "blendShape.<channel>",
                                // filled with the curve's raw key times converted to seconds and
                                // its raw values.
                                foreach (var animationCurveGeometryBinding in animationCurveNode.AnimationCurveGeometryBindings)
                                {
                                    var geometryGroup = animationCurveGeometryBinding.Geometry;
                                    foreach (var model in _document.Models)
                                    {
                                        if (model.GeometryGroup == geometryGroup)
                                        {
                                            var geometryPropertyRaw = ParseAnimationProperty(animationCurveGeometryBinding.Property);
                                            var keyTimes = animationCurve.KeyTime;
                                            var keyValuesFloat = animationCurve.KeyValueFloat;
                                            var propertyName = $"blendShape.{geometryPropertyRaw}";
                                            // One generic binding per model id, created on first
                                            // use. The transform curves added after the layer loop
                                            // go into the same binding.
                                            if (!animationStack.AnimationCurveBindingsDictionary.TryGetValue(model.Id, out var genericAnimationCurveBindingTemp))
                                            {
                                                genericAnimationCurveBindingTemp = new GenericAnimationCurveBinding
                                                {
                                                    Model = model
                                                };
                                                animationStack.AnimationCurveBindingsDictionary.Add(model.Id, genericAnimationCurveBindingTemp);
                                            }
                                            var genericAnimationCurveBinding = (GenericAnimationCurveBinding)genericAnimationCurveBindingTemp;
                                            for (var i = 0; i < keyTimes.Length; i++)
                                            {
                                                // FBX units are converted to seconds here: a key at
                                                // 46186158000 becomes 1.0.
                                                var keyTime = (float)ConvertFromFBXTime(keyTimes[i]);
                                                var keyValue = keyValuesFloat[i];
                                                AddKeyFrame(genericAnimationCurveBinding, propertyName, keyTime, keyValue);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // After all layers are merged, each animated model's per-time channels are
                    // turned into ten separate float curves.
                    foreach (var animationLayerIndex in animationStack.AnimatedModels)
                    {
                        var model = animationLayerIndex.Key;
                        if (!animationStack.AnimationCurveBindingsDictionary.TryGetValue(model.Id, out var genericAnimationCurveBindingTemp))
                        {
                            genericAnimationCurveBindingTemp = new GenericAnimationCurveBinding
                            {
                                Model = model
                            };
                            animationStack.AnimationCurveBindingsDictionary.Add(model.Id, genericAnimationCurveBindingTemp);
                        }
                        var genericAnimationCurveBinding = (GenericAnimationCurveBinding)genericAnimationCurveBindingTemp;
                        foreach (var keyValuePair in animationLayerIndex.Value)
                        {
                            var timeKeyLong = keyValuePair.Key;
                            var matrices = keyValuePair.Value;
                            // Time keys are relative to the start computed above, so a key one
                            // second after the start lands at 1.0.
                            var timeKeyFloat = (float)ConvertFromFBXTime(timeKeyLong);
                            // TransformMatrices decomposes the combined channels for this time
                            // into position, rotation and scale. These then get the same scale and
                            // handedness treatment that PostProcessModels gives static transforms.
                            matrices.TransformMatrices(out var position, out var rotation, out var localScale);
                            position = TransformVector(Matrix4x4.identity, scale, position);
                            rotation = TransformQuaternion(rotation);
                            // One curve per component. The property names such as
                            // "localPosition.x" are the keys under which AddKeyFrame groups the
                            // keyframes.
                            AddKeyFrame(genericAnimationCurveBinding, "localPosition.x", timeKeyFloat, position.x);
                            AddKeyFrame(genericAnimationCurveBinding, "localPosition.y", timeKeyFloat, position.y);
                            AddKeyFrame(genericAnimationCurveBinding, "localPosition.z", timeKeyFloat, position.z);
                            AddKeyFrame(genericAnimationCurveBinding, "localRotation.x", timeKeyFloat, rotation.x);
                            AddKeyFrame(genericAnimationCurveBinding, "localRotation.y", timeKeyFloat, rotation.y);
                            AddKeyFrame(genericAnimationCurveBinding, "localRotation.z", timeKeyFloat, rotation.z);
                            AddKeyFrame(genericAnimationCurveBinding, "localRotation.w", timeKeyFloat, rotation.w);
                            AddKeyFrame(genericAnimationCurveBinding, "localScale.x", timeKeyFloat, localScale.x);
                            AddKeyFrame(genericAnimationCurveBinding, "localScale.y", timeKeyFloat, localScale.y);
                            AddKeyFrame(genericAnimationCurveBinding, "localScale.z", timeKeyFloat, localScale.z);
                        }
                    }
                }
            }
        }
        
        /// <summary>Parses the animation property.</summary>
        /// <param name="property">The animation property.</param>
        private string ParseAnimationProperty(string property)
        {
            // Takes the second segment when a '|' is present. For example "d|X" gives "X", "X"
            // stays "X", and "a|b|c" gives "b".
            var parts = property.Split('|');
            return parts.Length > 1 ? parts[1] : parts[0];
        }
        
        /// <summary>Updates a matrix.</summary>
        /// <param name="matrices">The matrices.</param>
        /// <param name="matrixType">The matrix type.</param>
        /// <param name="animationCurveNodeProperty">The animation curve node property.</param>
        /// <param name="animationLayer">The animation layer.</param>
        /// <param name="value">The matrix value.</param>
        private static void UpdateMatrix(FBXMatrices matrices, FBXMatrixType matrixType, string animationCurveNodeProperty, FBXAnimationLayer animationLayer, float value)
        {
            // Layer weight is stored as a percentage: Weight 100 gives 1 and Weight 50 gives 0.5.
            var weight = animationLayer.Weight / 100f;
            // Reads the channel's value already stored for this time, so earlier layers and other
            // component curves accumulate into the same vector.
            var currentAnimatedMatrixValue = matrices.GetMatrix(matrixType, false);
            switch (animationLayer.BlendMode)
            {
                // Additive layers add value × weight to the component. For example, a current X of
                // 10, a value of 4 and a weight of 0.5 give 12.
                case FBXAnimationLayerBlendMode.eBlendAdditive:
                {
                    var scaleAccumulationMode = animationLayer.ScaleAccumulationMode;
                    switch (matrixType)
                    {
                        case FBXMatrixType.LclRotation:
                        {
                            switch (animationCurveNodeProperty)
                            {
                                case "X":
                                {
                                    currentAnimatedMatrixValue.x += value * weight;
                                    break;
                                }
                                case "Y":
                                {
                                    currentAnimatedMatrixValue.y += value * weight;
                                    break;
                                }
                                case "Z":
                                {
                                    currentAnimatedMatrixValue.z += value * weight;
                                    break;
                                }
                            }
                            break;
                        }
                        // For scaling, unless the layer's ScaleAccumulationMode is eScaleAdditive,
                        // the component is multiplied by value × weight. For example, a current 2,
                        // value 3 and weight 1 give 6 when multiplying and 5 when adding.
                        case FBXMatrixType.LclScaling:
                        {
                            switch (animationCurveNodeProperty)
                            {
                                case "X":
                                {
                                    var finalValue = scaleAccumulationMode != FBXScaleAccumulationMode.eScaleAdditive ? currentAnimatedMatrixValue.x * value * weight : currentAnimatedMatrixValue.x + value * weight;
                                    currentAnimatedMatrixValue.x = finalValue;
                                    break;
                                }
                                case "Y":
                                {
                                    var finalValue = scaleAccumulationMode != FBXScaleAccumulationMode.eScaleAdditive ? currentAnimatedMatrixValue.y * value * weight : currentAnimatedMatrixValue.y + value * weight;
                                    currentAnimatedMatrixValue.y = finalValue;
                                    break;
                                }
                                case "Z":
                                {
                                    var finalValue = scaleAccumulationMode != FBXScaleAccumulationMode.eScaleAdditive ? currentAnimatedMatrixValue.z * value * weight : currentAnimatedMatrixValue.z + value * weight;
                                    currentAnimatedMatrixValue.z = finalValue;
                                    break;
                                }
                            }
                            break;
                        }
                        default:
                        {
                            // Every other channel in an additive layer behaves like rotation: the
                            // weighted value is added.
                            switch (animationCurveNodeProperty)
                            {
                                case "X":
                                {
                                    currentAnimatedMatrixValue.x += value * weight;
                                    break;
                                }
                                case "Y":
                                {
                                    currentAnimatedMatrixValue.y += value * weight;
                                    break;
                                }
                                case "Z":
                                {
                                    currentAnimatedMatrixValue.z += value * weight;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    break;
                }
                // Override replaces the component with the raw value and ignores the layer weight.
                case FBXAnimationLayerBlendMode.eBlendOverride:
                {
                    switch (animationCurveNodeProperty)
                    {
                        case "X":
                        {
                            currentAnimatedMatrixValue.x = value;
                            break;
                        }
                        case "Y":
                        {
                            currentAnimatedMatrixValue.y = value;
                            break;
                        }
                        case "Z":
                        {
                            currentAnimatedMatrixValue.z = value;
                            break;
                        }
                    }
                    break;
                }
                // Passthrough blends from the current component toward the value by the weight.
                // For example, weight 0.25 from 0 toward 8 gives 2.
                case FBXAnimationLayerBlendMode.eBlendOverridePassthrough:
                {
                    switch (animationCurveNodeProperty)
                    {
                        case "X":
                        {
                            currentAnimatedMatrixValue.x = Mathf.Lerp(currentAnimatedMatrixValue.x, value, weight);
                            break;
                        }
                        case "Y":
                        {
                            currentAnimatedMatrixValue.y = Mathf.Lerp(currentAnimatedMatrixValue.y, value, weight);
                            break;
                        }
                        case "Z":
                        {
                            currentAnimatedMatrixValue.z = Mathf.Lerp(currentAnimatedMatrixValue.z, value, weight);
                            break;
                        }
                    }
                    break;
                }
            }
            // The updated vector is written back for this time and channel. A component letter
            // other than X, Y or Z leaves the vector unchanged.
            matrices.AddOrUpdate(matrixType, currentAnimatedMatrixValue);
        }
        
        /// <summary>Resamples the curve.</summary>
        /// <param name="startTime">The curve start time.</param>
        /// <param name="stopTime">The curve stop time.</param>
        /// <param name="frameRate">The curve frame rate.</param>
        /// <param name="animationCurve">The tested animation curve.</param>
        /// <param name="keyTimes">The resampled key times.</param>
        /// <param name="keyValuesFloat">The resampled keys.</param>
        private void ResampleCurve(long startTime, long stopTime, float frameRate, FBXAnimationCurve animationCurve, out IList<long> keyTimes, out IList<float> keyValuesFloat)
        {

            // One frame in FBX units, at least 1 so that the loop always advances. At 30 fps this
            // is about 46186158000 / 30 ≈ 1539538600.
            var unitTime = Math.Max(1L, ConvertToFBXTime(1d / frameRate));
            // The number of samples that cover start to stop inclusive. The unchecked ulong
            // arithmetic keeps a wide range from going negative, and a stop at or before the start
            // yields one sample. For example, a one-second span at 30 fps gives 30 + 1 = 31
            // samples.
            var keyCountLong = stopTime > startTime ? unchecked((ulong)(stopTime - startTime)) / (ulong)unitTime + 1UL : 1UL;
            // Guards the array allocations that follow from an impossible length.
            if (keyCountLong > int.MaxValue)
            {
                throw new Exception("Animation sampling range is too large.");
            }
            var keyCount = (int)keyCountLong;
            var sampledKeyTimes = new long[keyCount];
            var sampledKeyValues = new float[keyCount];
            var rawKeyTimes = animationCurve.KeyTime;
            var rawKeyValues = animationCurve.KeyValueFloat;
            // Loop state: previousKeyFrame is the raw index the search starts after, nextKeyTime
            // and previousValue describe the last emitted sample (starting from the first raw
            // key), and nextKey and nextValue describe the raw key being approached.
            var previousKeyFrame = 0;
            var nextKeyTime = rawKeyTimes[previousKeyFrame];
            var previousValue = rawKeyValues[previousKeyFrame];
            var nextKeyFrame = 0;
            // nextKey starts at 0, so the first iteration searches for a target whenever startTime
            // is not negative.
            var nextKey = 0L;
            float nextValue = 0;
            var currentTime = startTime;
            for (var i = 0; i < keyCount; i++)
            {
                // A new target raw key is sought only once the current time has reached the
                // previous target.
                if (currentTime >= nextKey)
                {
                    for (var j = previousKeyFrame + 1; j < rawKeyTimes.Length; j++)
                    {
                        var keyTime = rawKeyTimes[j];
                        // The target is the first raw key after previousKeyFrame that lies at
                        // least one frame beyond the current time. If none qualifies, the old
                        // target stays.
                        if (keyTime - currentTime >= unitTime)
                        {
                            nextKeyFrame = j;
                            nextKey = keyTime;
                            nextValue = rawKeyValues[j];
                            break;
                        }
                    }
                }
                var actualTime = currentTime;
                // Each sample interpolates linearly from the last sample's value toward the target
                // value, by the position of currentTime between the last sample's time and the
                // target time as computed by MathUtils.InverseLerpLong.
                var interpolatedValue = Mathf.Lerp(previousValue, nextValue, MathUtils.InverseLerpLong(nextKeyTime, nextKey, currentTime));
                // Stored times are relative to startTime, so sample i sits at i × unitTime.
                sampledKeyTimes[i] = actualTime - startTime;
                sampledKeyValues[i] = interpolatedValue;
                currentTime += unitTime;
                // The sample just emitted becomes the starting point of the next interpolation,
                // and the next search begins after the current target index.
                previousKeyFrame = nextKeyFrame;
                nextKeyTime = actualTime;
                previousValue = interpolatedValue;
            }
            keyTimes = sampledKeyTimes;
            keyValuesFloat = sampledKeyValues;
        }
        
        /// <summary>Retrieves an animated model matrix.</summary>
        /// <param name="childModel">The animated model.</param>
        /// <param name="animatedModels">The animated using animation keyframes.</param>
        /// <param name="keyTimeLong">The animation keyframe.</param>
        private FBXMatrices GetParentMatrices(FBXModel childModel, object animatedModels, object keyTimeLong)
        {
            if (childModel.Parent != null)
            {
                var parentModel = (FBXModel)childModel.Parent;
                if (((FBXAnimatedModels)animatedModels).TryGetValue(parentModel, out var animatedMatrices))
                {
                    var keyTime = (long)keyTimeLong;
                    if (animatedMatrices.TryGetValue(keyTime, out var parentMatrices))
                    {
                        return parentMatrices;
                    }
                }
                else
                {
                    return ((FBXModel)childModel.Parent).Matrices;
                }
            }
            return null;
        }
        
        /// <summary>Adds a keyframe to an animation curve.</summary>
        /// <param name="genericAnimationCurveBinding">The generic animation curve binding.</param>
        /// <param name="property">The animation property.</param>
        /// <param name="keyTime">The key time.</param>
        /// <param name="keyValue">The key value.</param>
        private static void AddKeyFrame(GenericAnimationCurveBinding genericAnimationCurveBinding, string property, float keyTime, float keyValue)
        {
            // One curve per property name within a binding, created on first use. Keys are
            // appended in call order with only time and value set.
            if (!genericAnimationCurveBinding.AnimationCurvesDictionary.TryGetValue(property, out var animationCurveTemp))
            {
                animationCurveTemp = new GenericAnimationCurve
                {
                    Property = property
                };
                genericAnimationCurveBinding.AnimationCurvesDictionary.Add(property, animationCurveTemp);
            }
            var animationCurve = (GenericAnimationCurve)animationCurveTemp;
            animationCurve.KeyframesList.Add(new Keyframe
            {
                time = keyTime,
                value = keyValue
            });
        }
        
        /// <summary>Processes an FBX <see cref="FBXAnimationCurveNode"/> object.</summary>
        /// <param name="node">The FBX animation curve node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXAnimationCurveNode ProcessAnimationCurveNode(FBXNode node, long objectId, string name, string objectClass)
        {
            // Curve nodes are created even without properties. Their bindings are filled later by
            // ProcessConnections.
            var animationCurveNode = new FBXAnimationCurveNode(_document, name, objectId, objectClass);
            // An id of -1 marks a Definitions template, whose rows sit one level deeper under
            // PropertyTemplate.
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        // The rows d|X, d|Y, d|Z and d|DeformPercent are stored as DX, DY, DZ and
                        // DeformPercent, and other rows are ignored.
                        switch (propertyNode.Data[0])
                        {
                            case "d|X":
                            {
                                animationCurveNode.DX = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                            case "d|Y":
                            {
                                animationCurveNode.DY = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                            case "d|Z":
                            {
                                animationCurveNode.DZ = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                            case "d|DeformPercent":
                            {
                                animationCurveNode.DeformPercent = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                        }
                    }
                }
            }
            return animationCurveNode;
        }
        
        /// <summary>Processes an FBX <see cref="FBXAnimationCurve"/> object.</summary>
        /// <param name="node">The FBX animation curve node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXAnimationCurve ProcessAnimationCurve(FBXNode node, long objectId, string name, string objectClass)
        {
            var animationCurve = new FBXAnimationCurve(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            // KeyTime and KeyValueFloat are plain child nodes whose Data[0] holds the whole array.
            var keyTimeNode = node.GetNodeByName("KeyTime");
            if (keyTimeNode != null)
            {
                var animNodeArray = (object[])keyTimeNode.Data[0];
                // Taken from the raw count before padding, so a one-key curve is not treated as
                // multi-key even though it ends up with two entries.
                animationCurve.HasMultiKeys = animNodeArray.Length > 1;
                animationCurve.KeyTime = AnimationLongArrayFromProperty(animNodeArray);
            }
            var keyValueFloatNode = node.GetNodeByName("KeyValueFloat");
            if (keyValueFloatNode != null)
            {
                var animNodeArray = (object[])keyValueFloatNode.Data[0];
                animationCurve.KeyValueFloat = AnimationFloatArrayFromProperty(animNodeArray);
            }
            if (animationCurve.KeyTime != null && animationCurve.KeyValueFloat != null)
            {
                // An index permutation is sorted by key time and then applied to both arrays, so
                // each value stays paired with its time. For example, times [20, 10] with values
                // [a, b] give the order [1, 0], so the times become [10, 20] and the values [b,
                // a].
                var sortedIndices = new int[animationCurve.KeyTime.Length];
                for (var i = 0; i < sortedIndices.Length; i++)
                {
                    sortedIndices[i] = i;
                }
                Array.Sort(sortedIndices, (a, b) => animationCurve.KeyTime[a].CompareTo(animationCurve.KeyTime[b]));
                // Values are permuted with the same indices as the times. This relies on
                // KeyValueFloat having at least as many entries as KeyTime.
                animationCurve.KeyValueFloat = sortedIndices.Select(i => animationCurve.KeyValueFloat[i]).ToArray();
                animationCurve.KeyTime = sortedIndices.Select(i => animationCurve.KeyTime[i]).ToArray();
            }
            // The attribute arrays are stored as read and are not interpreted in this class.
            var keyAttrDataFloatNode = node.GetNodeByName("KeyAttrDataFloat");
            if (keyAttrDataFloatNode != null)
            {
                animationCurve.KeyAttrDataFloat = FloatArrayFromProperty(keyAttrDataFloatNode.Data[0]);
            }
            var keyAttrRefCountNode = node.GetNodeByName("KeyAttrRefCount");
            if (keyAttrRefCountNode != null)
            {
                animationCurve.KeyAttrRefCount = LongArrayFromProperty(keyAttrRefCountNode.Data[0]);
            }
            var keyAttrFlagsNode = node.GetNodeByName("KeyAttrFlags");
            if (keyAttrFlagsNode != null)
            {
                animationCurve.KeyAttrFlags = LongArrayFromProperty(keyAttrFlagsNode.Data[0]);
            }
            var defaultNode = node.GetNodeByName("Default");
            if (defaultNode != null)
            {
                // The default value is kept as the raw boxed object.
                animationCurve.Default = defaultNode.Data[0];
            }
            return animationCurve;
        }
        
        /// <summary>Processes an FBX <see cref="FBXAnimationLayer"/> object.</summary>
        /// <param name="node">The FBX animation layer node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXAnimationLayer ProcessAnimationLayer(FBXNode node, long objectId, string name, string objectClass)
        {
            var animationLayer = new FBXAnimationLayer(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        // Rows not listed are ignored, and every value is read from Data[4].
                        switch (propertyNode.Data[0])
                        {
                            case "BlendMode":
                            {
                                animationLayer.BlendMode = (FBXAnimationLayerBlendMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "RotationAccumulationMode":
                            {
                                animationLayer.RotationAccumulationMode = (FBXRotationAccumulationOrder)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "ScaleAccumulationMode":
                            {
                                animationLayer.ScaleAccumulationMode = (FBXScaleAccumulationMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "Weight":
                            {
                                // Weight is a percentage. UpdateMatrix divides it by 100.
                                animationLayer.Weight = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                            case "Mute":
                            {
                                // Flags are stored as integers, and only the value 1 counts as
                                // true.
                                animationLayer.Mute = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "Solo":
                            {
                                animationLayer.Solo = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "Lock":
                            {
                                animationLayer.Lock = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "mLayerID":
                            {
                                // LayerId decides the layer order in ProcessAnimations.
                                animationLayer.LayerId = Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                        }
                    }
                }
            }
            return animationLayer;
        }
        

        /// <summary>Processes an FBX <see cref="FBXAnimationStack"/> object.</summary>
        /// <param name="node">The FBX animation stack node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXAnimationStack ProcessAnimationStack(FBXNode node, long objectId, string name, string objectClass)
        {
            var animationStack = new FBXAnimationStack(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        // Rows not listed are ignored.
                        switch (propertyNode.Data[0])
                        {
                            case "Description":
                            {
                                animationStack.Description = (string)propertyNode.Data[4];
                                break;
                            }
                            case "LocalStart":
                            {
                                // Start and stop bounds in FBX time units. ProcessAnimations takes
                                // the larger of the local and reference values when clamping a
                                // curve.
                                animationStack.LocalStart = Convert.ToInt64(propertyNode.Data[4]);
                                break;
                            }
                            case "LocalStop":
                            {
                                animationStack.LocalStop = Convert.ToInt64(propertyNode.Data[4]);
                                break;
                            }
                            case "ReferenceStart":
                            {
                                animationStack.ReferenceStart = Convert.ToInt64(propertyNode.Data[4]);
                                break;
                            }
                            case "ReferenceStop":
                            {
                                animationStack.ReferenceStop = Convert.ToInt64(propertyNode.Data[4]);
                                break;
                            }
                        }
                    }
                }
            }
            return animationStack;
        }
        
        /// <summary>Converts FBX time to double.</summary>
        /// <param name="time">The FBX time.</param>
        /// <returns>The converted seconds are returned on double format.</returns>
        public static double ConvertFromFBXTime(long time)
        {
            // For example, 46186158000 gives 1.0 and 23093079000 gives 0.5.
            return time / 46186158000d;
        }
        
        /// <summary>Converts time (represented in seconds) to FBX time.</summary>
        /// <param name="time">The input time, represented in seconds.</param>
        /// <returns>The converted time is returned on FBX format.</returns>
        public static long ConvertToFBXTime(double time)
        {
            // The cast truncates toward zero, so one second gives 46186158000, and fractions of a
            // second can lose the last unit.
            return (long)(time * 46186158000d);
        }

        /// <summary>Processes an FBX <see cref="FBXDeformer"/> object.</summary>
        /// <param name="node">The FBX deformer node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXDeformer ProcessDeformer(FBXNode node, long objectId, string name, string objectClass)
        {
            var deformer = new FBXDeformer(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            // Scans the direct children by node name. Link_DeformAcuracy is the only one read, and
            // its value is in Data[0].
            var allNodes = node.GetAllNodes();
            if (allNodes != null)
            {
                foreach (var propertyNode in allNodes)
                {
                    if (Equals("Link_DeformAcuracy", propertyNode.Name))
                    {
                        deformer.Link_DeformAcuracy = Convert.ToSingle(propertyNode.Data[0], CultureInfo.InvariantCulture);
                    }
                }
            }
            return deformer;
        }

        /// <summary>Processes an FBX <see cref="FBXBlendShapeSubDeformer"/> object.</summary>
        /// <param name="node">The FBX sub deformer node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXBlendShapeSubDeformer ProcessBlendShapeSubDeformer(FBXNode node, long objectId, string name, string objectClass)
        {
            var blendShapeSubDeformer = new FBXBlendShapeSubDeformer(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            // Plain child nodes with the value at Data[0], not property rows.
            var deformPercentNode = node.GetNodeByName("DeformPercent");
            if (deformPercentNode != null)
            {
                blendShapeSubDeformer.DeformPercent = Convert.ToSingle(deformPercentNode.Data[0], CultureInfo.InvariantCulture);
            }
            var fullWeightsNode = node.GetNodeByName("FullWeights");
            if (fullWeightsNode != null)
            {
                // One weight per shape key. PostProcessGeometryVertices reads FullWeights[i] for
                // the key at position i.
                blendShapeSubDeformer.FullWeights = FloatArrayFromProperty(fullWeightsNode.Data[0]);
            }
            return blendShapeSubDeformer;
        }

        /// <summary>Processes an FBX <see cref="FBXSubDeformer"/> object.</summary>
        /// <param name="node">The FBX sub deformer node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXSubDeformer ProcessSubDeformer(FBXNode node, long objectId, string name, string objectClass)
        {
            var subDeformer = new FBXSubDeformer(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var allNodes = node.GetAllNodes();
            if (allNodes != null)
            {
                foreach (var propertyNode in allNodes)
                {
                    // Child nodes are matched by name. Indexes and Weights are paired by position,
                    // and Transform is later decomposed into the bind pose in
                    // PostProcessDeformers.
                    switch (propertyNode.Name)
                    {
                        case "Indexes":
                        {
                            subDeformer.Indexes = IntArrayFromProperty(propertyNode.Data[0]);
                            break;
                        }
                        case "Transform":
                        {
                            // Both matrices hold 16 values and are filled column by column by
                            // Matrix4x4FromProperty.
                            subDeformer.Transform = Matrix4x4FromProperty(propertyNode.Data[0]);
                            break;
                        }
                        case "TransformLink":
                        {
                            subDeformer.TransformLink = Matrix4x4FromProperty(propertyNode.Data[0]);
                            break;
                        }
                        case "Weights":
                        {
                            subDeformer.Weights = FloatArrayFromProperty(propertyNode.Data[0]);
                            break;
                        }
                    }
                }
            }
            return subDeformer;
        }

        /// <summary>Processes an FBX <see cref="FBXPose"/> object.</summary>
        /// <param name="node">The FBX pose node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXPose ProcessPose(FBXNode node, long objectId, string name, string objectClass)
        {
            var pose = new FBXPose(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var allNodes = node.GetAllNodes();
            if (allNodes != null)
            {
                foreach (var propertyNode in allNodes)
                {
                    if (Equals("NbPoseNodes", propertyNode.Name))
                    {
                        pose.NbPoseNodes = Convert.ToInt32(propertyNode.Data[0]);
                    }
                }
                var poseNodes = node.GetNodesByName("PoseNode");
                if (poseNodes != null)
                {
                    using (var poseEnumerator = poseNodes.GetEnumerator())
                    {
                        var poseNodesDictionary = new Dictionary<long, FBXPoseNode>(pose.NbPoseNodes);
                        for (var i = 0; i < pose.NbPoseNodes; i++)
                        {
                            if (poseEnumerator.MoveNext())
                            {
                                var poseNode = poseEnumerator.Current;
                                if (poseNode != null)
                                {
                                    var matrixNode = poseNode.GetNodeByName("Matrix");
                                    if (matrixNode != null)
                                    {
                                        var nodeNode = poseNode.GetNodeByName("Node");
                                        if (nodeNode != null)
                                        {
                                            var modelNode = new FBXPoseNode
                                            {
                                                Matrix = Matrix4x4FromProperty(matrixNode.Data[0]),
                                                Node = Convert.ToInt64(nodeNode.Data[0])
                                            };
                                            poseNodesDictionary.Add(modelNode.Node, modelNode);
                                        }
                                        else
                                        {
                                            throw new Exception("Missing Node property");
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Missing Matrix property");
                                    }
                                }
                            }
                            else
                            {
                                throw new Exception("Pose nodes length minor than NbPoseNodes property");
                            }
                        }
                        pose.PoseNodes = poseNodesDictionary;
                    }
                }
            }
            return pose;
        }

        /// <summary>Post-processes a <see cref="FBXDeformer"/> and <see cref="FBXSubDeformer"/> objects.</summary>
        /// <param name="model">The processed <see cref="FBXModel"/>.</param>
        private void PostProcessDeformers(FBXModel model)
        {
            // Models without a geometry are skipped.
            var geometryGroup = (FBXGeometryGroup)model.GeometryGroup;
            if (geometryGroup != null)
            {
                var scale = GetDocumentScale();
                foreach (var deformer in geometryGroup.Deformers)
                {
                    foreach (var subDeformer in deformer.SubDeformers)
                    {
                        // Only sub-deformers that have both Indexes and Weights contribute bones
                        // and weights.
                        if (subDeformer.Indexes != null && subDeformer.Weights != null)
                        {
                            // Bone indices are per model and given out in first-seen order: the
                            // first distinct bone model gets 0, the next gets 1, and a bone seen
                            // again reuses its index.
                            if (!model.BonesDictionary.TryGetValue(subDeformer.Model, out var boneIndex))
                            {
                                boneIndex = model.BonesDictionary.Count;
                                model.BonesDictionary.Add(subDeformer.Model, boneIndex);
                            }
                            // Transform is decomposed. Its position and rotation get the same
                            // scale and handedness conversion as the model transforms, and then it
                            // is recomposed with the original scale.
                            var bindPose = subDeformer.Transform;
                            var position = bindPose.GetMatrixPosition();
                            var rotation = bindPose.GetMatrixRotation();
                            var localScale = bindPose.GetMatrixScale();
                            position = TransformVector(Matrix4x4.identity, scale, position);
                            rotation = TransformQuaternion(rotation);
                            bindPose = Matrix4x4.TRS(position, rotation, localScale);
                            model.BindPosesDictionary.Add(boneIndex, bindPose);
                            // Indexes[i] pairs with Weights[i]. Each index collects one
                            // BoneWeight1 per cluster that lists it; for example, point 7 listed
                            // by the clusters for bones 0 and 2 ends up with two entries.
                            for (var i = 0; i < subDeformer.Indexes.Count; i++)
                            {
                                var index = subDeformer.Indexes[i];
                                var weight = subDeformer.Weights[i];
                                if (!geometryGroup.BoneWeightsDictionary.TryGetValue(index, out var boneWeights))
                                {
                                    boneWeights = new List<TriLibCore.General.BoneWeight1>();
                                    geometryGroup.BoneWeightsDictionary.Add(index, boneWeights);
                                }
                                boneWeights.Add(new TriLibCore.General.BoneWeight1
                                {
                                    Index = boneIndex,
                                    Weight = weight
                                });
                            }
                        }
                    }
                }
                // Runs once per geometry, after all of its clusters have added their weights.
                BoneWeightLimiter.ProcessGeometryGroup(geometryGroup);
            }
        }
        
        /// <summary>Post-processes all <see cref="FBXDeformer"/> and <see cref="FBXSubDeformer"/> objects.</summary>
        private void PostProcessDeformers()
        {
            // Models are visited in file order, which is the order bone indices are assigned in.
            foreach (var model in _document.Models)
            {
                PostProcessDeformers(model);
            }
        }

        /// <summary>Processes an FBX <see cref="FBXBlendShapeGeometryGroup"/> object.</summary>
        /// <param name="node">The FBX blend shape geometry group node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXBlendShapeGeometryGroup ProcessBlendShapeGeometryGroup(FBXNode node, long objectId, string name, string objectClass)
        {
            var blendShapeGeometryGroup = new FBXBlendShapeGeometryGroup(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            // A shape's Vertices and Normals hold one entry per element of Indexes.
            // PostProcessGeometryVertices walks them by that count.
            var verticesData = node.GetNodeByName("Vertices")?.Data;
            if (verticesData != null)
            {
                VerticesByVertex((object[])verticesData[0], blendShapeGeometryGroup);
            }
            // Shape normals are read only when normal import is on.
            if (_reader.AssetLoaderContext.Options.ImportNormals)
            {
                var normalsData = node.GetNodeByName("Normals")?.Data;
                if (normalsData != null)
                {
                    NormalsByVertex((object[])normalsData[0], blendShapeGeometryGroup);
                }
            }
            var indexesNode = node.GetNodeByName("Indexes");
            if (indexesNode != null)
            {
                // Indexes name the base-mesh points that this shape affects.
                blendShapeGeometryGroup.Indices = IntArrayFromProperty(indexesNode.Data[0]);
            }
            return blendShapeGeometryGroup;
        }
        
        /// <summary>Processes an FBX <see cref="FBXGeometryGroup"/> object.</summary>
        /// <param name="node">The FBX geometry group node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXGeometryGroup ProcessGeometryGroup(FBXNode node, long objectId, string name, string objectClass)
        {
            var geometryGroup = new FBXGeometryGroup(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        // Rows not listed are ignored. Color and the bounding box read Data[4..6],
                        // and the flags read Data[4].
                        switch ((string)propertyNode.Data[0])
                        {
                            case "Color":
                            {
                                geometryGroup.Color = ColorFromProperty(propertyNode.Data);
                                break;
                            }
                            case "BBoxMin":
                            {
                                geometryGroup.BBoxMin = Vector3FromProperty(propertyNode.Data);
                                break;
                            }
                            case "BBoxMax":
                            {
                                geometryGroup.BBoxMax = Vector3FromProperty(propertyNode.Data);
                                break;
                            }
                            case "Primary Visibility":
                            {
                                geometryGroup.PrimaryVisibility = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "Cast Shadows":
                            {
                                geometryGroup.CastShadows = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "Receive Shadows":
                            {
                                geometryGroup.ReceiveShadows = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                        }
                    }
                }
            }
            // Flat x, y, z triples become the control-point array.
            var verticesData = node.GetNodeByName("Vertices")?.Data;
            if (verticesData != null)
            {
                VerticesByVertex((object[])verticesData[0], geometryGroup);
            }
            var polygonVertexIndicesNode = node.GetNodeByName("PolygonVertexIndex");
            if (polygonVertexIndicesNode != null)
            {
                var rawValues = (object[])polygonVertexIndicesNode.Data[0];
                // Capacity guess only. It relies on Vertices having been loaded just above.
                geometryGroup.Polygons = new List<FBXPolygon>(geometryGroup.Vertices.Count);
                var ngonCount = 0;
                for (var index = 0; index < rawValues.Length; index++)
                {
                    var value = Convert.ToInt32(rawValues[index]);
                    // A negative entry closes a polygon, and bitwise NOT recovers the real index
                    // (value ^ -1 equals -value - 1). For example, -3 becomes 2 and -1 becomes 0.
                    if (value < 0)
                    {
                        // Ngon has ended
                        value ^= -1;
                        // ngonCount is the number of non-negative entries seen before the closing
                        // one, so 2 means a triangle, 3 a quad, and anything else a general
                        // polygon.
                        switch (ngonCount)
                        {
                            case 2:
                            {
                                // For example, the entries 0, 1, -3 give the triangle (0, 1, 2).
                                var v1 = Convert.ToInt32(rawValues[index - 2]);
                                var v2 = Convert.ToInt32(rawValues[index - 1]);
                                var v3 = value;
                                var indices = new[] { v1, v2, v3 };
                                var polygon = new FBXPolygon(false, indices);
                                geometryGroup.Polygons.Add(polygon);
                                ngonCount = 0;
                                break;
                            }
                            case 3:
                            {
                                var v1 = Convert.ToInt32(rawValues[index - 3]);
                                var v2 = Convert.ToInt32(rawValues[index - 2]);
                                var v3 = Convert.ToInt32(rawValues[index - 1]);
                                var v4 = value;
                                var indices = new[] { v1, v2, v3, v4 };
                                // Quads are flagged as kept only when KeepQuads is on. Otherwise
                                // FBXPolygon receives false.
                                var polygon = new FBXPolygon(_reader.AssetLoaderContext.Options.KeepQuads, indices);
                                geometryGroup.Polygons.Add(polygon);
                                ngonCount = 0;
                                break;
                            }
                            default:
                            {
                                // General polygons take the previous ngonCount entries plus the
                                // closing one. The loop applies the NOT again to the closing
                                // entry, and BuildIndices receives the vertex positions to fill
                                // the polygon's corner indices.
                                var verticesLength = ngonCount + 1;
                                var polygon = new FBXPolygon(verticesLength);
                                var firstIndex = index - ngonCount;
                                for (var i = 0; i < verticesLength; i++)
                                {
                                    var rawValue = Convert.ToInt32(rawValues[firstIndex + i]);
                                    if (rawValue < 0)
                                    {
                                        rawValue ^= -1;
                                    }
                                    polygon.VertexIndices.Add(rawValue);
                                }
                                polygon.BuildIndices(geometryGroup.Vertices);
                                geometryGroup.Polygons.Add(polygon);
                                ngonCount = 0;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Counts the open vertices of the current polygon.
                        ngonCount++;
                    }
                }
            }
            // Layers are read after the polygons because every layer handler walks Polygons.
            var materialLayerElementNode = node.GetNodeByName("LayerElementMaterial");
            if (materialLayerElementNode != null)
            {
                ProcessGeometryLayer(geometryGroup, materialLayerElementNode, FBXLayerType.Material);
            }
            var normalsLayerElementNode = node.GetNodeByName("LayerElementNormal");
            if (normalsLayerElementNode != null)
            {
                // The lists are created before the handlers run, because the handlers append to
                // them and use their Count as the base index.
                geometryGroup.NormalsList = new List<Vector3>(geometryGroup.Vertices.Count);
                ProcessGeometryLayer(geometryGroup, normalsLayerElementNode, FBXLayerType.Normals);
            }
            // Up to four UV layers are assigned in file order, and any further layers are ignored.
            var layerElementUVNodes = node.GetNodesByName("LayerElementUV");
            if (layerElementUVNodes != null)
            {
                var index = 0;
                geometryGroup.UVsList = new List<Vector2>(geometryGroup.Vertices.Count);
                geometryGroup.UVsList2 = new List<Vector2>(geometryGroup.Vertices.Count);
                geometryGroup.UVsList3 = new List<Vector2>(geometryGroup.Vertices.Count);
                geometryGroup.UVsList4 = new List<Vector2>(geometryGroup.Vertices.Count);
                foreach (var layerElementUVNode in layerElementUVNodes)
                {
                    switch (index++)
                    {
                        case 0:
                            ProcessGeometryLayer(geometryGroup, layerElementUVNode, FBXLayerType.UV);
                            break;
                        case 1:
                            ProcessGeometryLayer(geometryGroup, layerElementUVNode, FBXLayerType.UV2);
                            break;
                        case 2:
                            ProcessGeometryLayer(geometryGroup, layerElementUVNode, FBXLayerType.UV3);
                            break;
                        case 3:
                            ProcessGeometryLayer(geometryGroup, layerElementUVNode, FBXLayerType.UV4);
                            break;
                    }
                }
            }
            // Vertex colors are read only when color import is on.
            if (_reader.AssetLoaderContext.Options.ImportColors && node.GetNodeByName("LayerElementColor") != null)
            {
                geometryGroup.ColorsList = new List<Color>(geometryGroup.Vertices.Count);
                ProcessGeometryLayer(geometryGroup, node.GetNodeByName("LayerElementColor"), FBXLayerType.Colors);
            }
            return geometryGroup;
        }

        /// <summary>Post-processes a <see cref="FBXModel"/>.</summary>
        /// <param name="model">The processed <see cref="FBXModel"/>.</param>
        private void PostProcessGeometry(FBXModel model)
        {
            // The caller, PostProcessGeometries, checks that the geometry is an FBXGeometryGroup
            // before calling.
            var geometryGroup = (FBXGeometryGroup)model.GeometryGroup;
            if (geometryGroup.Polygons != null)
            {
                PostProcessGeometryVertices(model);
            }
            // For left-handed files, each geometry's index list is reversed. This reverses the
            // corner order within every triangle and the order of the triangles: for example [0,
            // 1, 2, 3, 4, 5] becomes the triangles (5, 4, 3) and (2, 1, 0).
            if (_document.GlobalSettings.CoordAxis == FBXCoordSystem.LeftHanded)
            {
                foreach (var geometry in geometryGroup.GeometriesDictionary.Values)
                {
                    geometry.Indices = geometry.Indices.Reverse().ToList();
                }
            }
        }

        /// <summary>Post-processes vertices of a <see cref="FBXModel"/>.</summary>
        /// <param name="model">The processed <see cref="FBXModel"/>.</param>
        private void PostProcessGeometryVertices(FBXModel model)
        {
            // The same unit scale as for the model transforms, so mesh and transforms stay in one
            // space.
            var scale = GetDocumentScale();
            var geometricTranslation = model.Matrices.GetMatrix(FBXMatrixType.GeometricTranslation, true);
            var geometricRotation = model.Matrices.GetMatrix(FBXMatrixType.GeometricRotation, true);
            var geometricScaling = model.Matrices.GetMatrix(FBXMatrixType.GeometricScaling, true);
            // Geometric offsets apply to the mesh only. The matrix is translation × rotation (XYZ
            // order) × scale, so points are scaled first, then rotated, then translated.
            var geometricMatrix = Matrix4x4.Translate(geometricTranslation) * FBXMatrices.ProcessRotationMatrix(geometricRotation, FBXRotationOrder.OrderXYZ) * Matrix4x4.Scale(geometricScaling);
            var geometryGroup = (FBXGeometryGroup)model.GeometryGroup;
            // Control points and normals are converted in place. Normals skip the geometric matrix
            // inside TransformVector.
            for (var i = 0; i < geometryGroup.Vertices.Count; i++)
            {
                geometryGroup.Vertices[i] = TransformVector(geometricMatrix, scale, geometryGroup.Vertices[i]);
            }
            for (var i = 0; i < geometryGroup.NormalsList.Count; i++)
            {
                geometryGroup.NormalsList[i] = TransformVector(geometricMatrix, scale, geometryGroup.NormalsList[i], true);
            }
            foreach (var polygon in geometryGroup.Polygons)
            {
                // Picks or creates the sub-geometry for this polygon's material and quad status.
                var geometry = GetGeometryByPolygon(geometryGroup, polygon);
                // IndexToIndices lists, for each output corner, its position within the polygon's
                // own vertex list. The per-corner attribute lists were filled in the same order,
                // which is why they are indexed by j.
                var indexesIndices = polygon.IndexToIndices;
                for (var j = 0; j < indexesIndices.Count; j++)
                {
                    var index = indexesIndices[j];
                    // A missing attribute layer is marked with -1 in the vertex key.
                    var vertexData = new VertexData(
                        polygon.VertexIndices[index],
                        polygon.NormalsIndicesList.Count > 0 ? polygon.NormalsIndicesList[j] : -1,
                        polygon.UVsIndicesList.Count > 0 ? polygon.UVsIndicesList[j] : -1,
                        polygon.UVsIndicesList2.Count > 0 ? polygon.UVsIndicesList2[j] : -1,
                        polygon.UVsIndicesList3.Count > 0 ? polygon.UVsIndicesList3[j] : -1,
                        polygon.UVsIndicesList4.Count > 0 ? polygon.UVsIndicesList4[j] : -1,
                        polygon.ColorIndicesList.Count > 0 ? polygon.ColorIndicesList[j] : -1
                    );
                    // Corners that share the control point and every attribute index reuse one
                    // output vertex, while any difference, such as a UV seam, creates a new one.
                    // For example, two triangles sharing an edge with identical normals and UVs
                    // give 4 vertices and 6 indices.
                    if (!geometry.VertexData.TryGetValue(vertexData, out var index2))
                    {
                        index2 = geometry.VertexData.Count;
                        geometry.VertexData.Add(vertexData, index2);
                    }
                    geometry.Indices.Add(index2);
                }
            }
            foreach (var deformer in geometryGroup.Deformers)
            {
                foreach (var subDeformer in deformer.SubDeformers)
                {
                    // Blend-shape channels are registered on the geometry, and their keys are
                    // converted into the same space as the base mesh.
                    if (subDeformer is FBXBlendShapeSubDeformer blendShapeSubDeformer)
                    {
                        geometryGroup.BlendShapeGeometryBindings.Add(blendShapeSubDeformer);
                        var keys = blendShapeSubDeformer.Keys;
                        for (var i = 0; i < keys.Count; i++)
                        {
                            // FullWeights[i] belongs to key i, and both follow connection order.
                            var fullWeight = blendShapeSubDeformer.FullWeights[i];
                            var key = keys[i];
                            var indices = key.Indices;
                            var vertices = new Vector3[indices.Count];
                            // Shape normals are produced only when both blend-shape normals and
                            // normals are imported. Otherwise the key's Normals become null.
                            var normals = _reader.AssetLoaderContext.Options.ImportBlendShapeNormals && _reader.AssetLoaderContext.Options.ImportNormals ? new Vector3[indices.Count] : null;
                            for (var indexIndex = 0; indexIndex < indices.Count; indexIndex++)
                            {
                                // Shape vertices get the mesh's geometric matrix and scale so that
                                // they stay in the same space as the base vertices.
                                vertices[indexIndex] = TransformVector(geometricMatrix, scale, key.Vertices[indexIndex]);
                                if (normals != null)
                                {
                                    normals[indexIndex] = TransformVector(geometricMatrix, scale, key.Normals[indexIndex], true);
                                }
                            }
                            key.FrameWeight = fullWeight;
                            key.Vertices = vertices;
                            key.Normals = normals;
                            keys[i] = key;
                        }
                    }
                }
            }
        }

        /// <summary>Processes an FBX <see cref="FBXLayerType"/> object.</summary>
        /// <param name="geometryGroup">The processed geometry group object.</param>
        /// <param name="layerElement">The layer with element data.</param>
        /// <param name="layerType">The layer type, as defined in the <see cref="FBXLayerType"/> class.</param>
        private void ProcessGeometryLayer(FBXGeometryGroup geometryGroup, FBXNode layerElement, FBXLayerType layerType)
        {
            string targetPropertyNodeName;
            string targetPropertyNodeIndexName;
            // Each layer type names its value array node and, except for materials, its index
            // array node. All four UV types share UV and UVIndex.
            switch (layerType)
            {
                case FBXLayerType.Material:
                {
                    targetPropertyNodeName = "Materials";
                    targetPropertyNodeIndexName = null;
                    break;
                }
                case FBXLayerType.Normals:
                {
                    targetPropertyNodeName = "Normals";
                    targetPropertyNodeIndexName = "NormalsIndex";
                    break;
                }
                case FBXLayerType.Colors:
                {
                    targetPropertyNodeName = "Colors";
                    targetPropertyNodeIndexName = "ColorIndex";
                    break;
                }
                default:
                {
                    targetPropertyNodeName = "UV";
                    targetPropertyNodeIndexName = "UVIndex";
                    break;
                }
            }
            var targetPropertyNode = layerElement.GetNodeByName(targetPropertyNodeName);
            if (targetPropertyNode == null)
            {
                // A layer without its value array is ignored.
                return;
            }
            var rawValues = (object[])targetPropertyNode.Data[0];
            var mappingInformationTypeNode = layerElement.GetNodeByName("MappingInformationType");
            var referenceInformationTypeNode = layerElement.GetNodeByName("ReferenceInformationType");
            // Both the mapping and the reference type are required. Without either one nothing is
            // read.
            if (mappingInformationTypeNode != null && referenceInformationTypeNode != null)
            {
                object[] rawValueIndices = null;
                var mappingInformationType = (string)mappingInformationTypeNode.Data[0];
                var referenceInformationType = (string)referenceInformationTypeNode.Data[0];
                var byDirect = false;
                var byIndex = false;
                // Direct reads values in order. IndexToDirect and Index look values up through the
                // index array, which must exist for layers that name one, or an exception is
                // thrown. Materials name no index array, so they get byIndex true with null
                // indices, and their handlers never read them.
                switch (referenceInformationType)
                {
                    case "Direct":
                    {
                        byDirect = true;
                        break;
                    }
                    case "IndexToDirect":
                    case "Index":
                    {
                        byIndex = true;
                        if (targetPropertyNodeIndexName != null)
                        {
                            var targetPropertyNodeIndexData = layerElement.GetNodeByName(targetPropertyNodeIndexName);
                            if (targetPropertyNodeIndexData != null)
                            {
                                rawValueIndices = (object[])targetPropertyNodeIndexData.Data[0];
                            }
                            else
                            {
                                throw new Exception("Property " + targetPropertyNodeIndexName + " for geometry " + geometryGroup.Name + " not found.");
                            }
                        }
                        byDirect = true;
                        break;
                    }
                    // An unsupported reference type is logged, byDirect stays false, and the layer
                    // is not applied.
                    default:
                    {
                        ReaderBase.WriteLog("Reference mode not supported:" + referenceInformationType);
                        break;
                    }
                }
                if (byDirect)
                {
                    // Mapping types as the handlers use them: ByPolygonVertex gives one entry per
                    // polygon corner in PolygonVertexIndex order, ByVertex or ByVertice one per
                    // control point, ByPolygon one per polygon (materials only), and AllSame one
                    // value for everything.
                    switch (mappingInformationType)
                    {
                        case "ByPolygonVertex":
                        {
                            switch (layerType)
                            {
                                case FBXLayerType.Normals:
                                {
                                    NormalsByPolygonVertex(rawValues, rawValueIndices, byIndex, geometryGroup);
                                    break;
                                }
                                case FBXLayerType.UV:
                                {
                                    UVsByPolygonVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList, (polygon, baseIndex) => { polygon.UVsIndicesList.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV2:
                                {
                                    UVsByPolygonVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList2, (polygon, baseIndex) => { polygon.UVsIndicesList2.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV3:
                                {
                                    UVsByPolygonVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList3, (polygon, baseIndex) => { polygon.UVsIndicesList3.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV4:
                                {
                                    UVsByPolygonVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList4, (polygon, baseIndex) => { polygon.UVsIndicesList4.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.Colors:
                                {
                                    ColorsByPolygonVertex(rawValues, rawValueIndices, byIndex, geometryGroup);
                                    break;
                                }
                                default:
                                {
                                    ReaderBase.WriteLog("Mapping type not supported:" + mappingInformationType + " for " + layerType + " values.");
                                    break;
                                }
                            }
                            break;
                        }
                        case "ByVertice":
                        case "ByVertex":
                        {
                            switch (layerType)
                            {
                                case FBXLayerType.Normals:
                                {
                                    NormalsByVertex(rawValues, rawValueIndices, byIndex, geometryGroup);
                                    break;
                                }
                                case FBXLayerType.UV:
                                {
                                    UVsByVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList, (polygon, baseIndex) => { polygon.UVsIndicesList.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV2:
                                {
                                    UVsByVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList2, (polygon, baseIndex) => { polygon.UVsIndicesList2.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV3:
                                {
                                    UVsByVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList3, (polygon, baseIndex) => { polygon.UVsIndicesList3.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV4:
                                {
                                    UVsByVertex(rawValues, rawValueIndices, byIndex, geometryGroup, geometryGroup.UVsList4, (polygon, baseIndex) => { polygon.UVsIndicesList4.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.Colors:
                                {
                                    ColorsByVertex(rawValues, rawValueIndices, byIndex, geometryGroup);
                                    break;
                                }
                                default:
                                {
                                    ReaderBase.WriteLog("Mapping type not supported:" + mappingInformationType + " for " + layerType + " values.");
                                    break;
                                }
                            }
                            break;
                        }
                        case "ByPolygon":
                        {
                            switch (layerType)
                            {
                                case FBXLayerType.Material:
                                {
                                    MaterialsByPolygon(rawValues, geometryGroup);
                                    break;
                                }
                                default:
                                {
                                    ReaderBase.WriteLog("Mapping type not supported:" + mappingInformationType + " for " + layerType + " values.");
                                    break;
                                }
                            }
                            break;
                        }
                        // Edge mapping is logged and not applied.
                        case "ByEdge":
                        {
                            ReaderBase.WriteLog("Mapping mode not supported:" + mappingInformationTypeNode);
                            break;
                        }
                        case "AllSame":
                        {
                            switch (layerType)
                            {
                                case FBXLayerType.Normals:
                                {
                                    NormalsAllSame(rawValues, geometryGroup);
                                    break;
                                }
                                case FBXLayerType.UV:
                                {
                                    UVsAllSame(rawValues, geometryGroup, geometryGroup.UVsList, (polygon, baseIndex) => { polygon.UVsIndicesList.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV2:
                                {
                                    UVsAllSame(rawValues, geometryGroup, geometryGroup.UVsList2, (polygon, baseIndex) => { polygon.UVsIndicesList2.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV3:
                                {
                                    UVsAllSame(rawValues, geometryGroup, geometryGroup.UVsList3, (polygon, baseIndex) => { polygon.UVsIndicesList3.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.UV4:
                                {
                                    UVsAllSame(rawValues, geometryGroup, geometryGroup.UVsList4, (polygon, baseIndex) => { polygon.UVsIndicesList4.Add(baseIndex); });
                                    break;
                                }
                                case FBXLayerType.Colors:
                                {
                                    ColorsAllSame(rawValues, geometryGroup);
                                    break;
                                }
                                case FBXLayerType.Material:
                                {
                                    MaterialsAllSame(rawValues, geometryGroup);
                                    break;
                                }
                            }
                            break;
                        }
                        default:
                        {
                            ReaderBase.WriteLog("Mapping mode not supported:" + mappingInformationTypeNode);
                            break;
                        }
                    }
                }
            }
        }
        
        /// <summary>Retrieves the geometry associated with the <see cref="FBXPolygon"/>.</summary>
        /// <param name="geometryGroup">The <see cref="FBXGeometryGroup"/> where to search the geometry data.</param>
        /// <param name="polygon">The <see cref="FBXPolygon"/> where searches for the geometry data.</param>
        private FBXGeometry GetGeometryByPolygon(FBXGeometryGroup geometryGroup, FBXPolygon polygon)
        {
            // Geometries are keyed by material index, with short.MaxValue added for kept quads so
            // that quads and triangles of one material stay in separate geometries. For example,
            // material 2 gives key 2 for triangles and 32769 for quads.
            var isQuad = _reader.AssetLoaderContext.Options.KeepQuads && polygon.IsQuad;
            var materialKey = polygon.MaterialIndex + (isQuad ? short.MaxValue : 0);
            if (!geometryGroup.GeometriesDictionary.TryGetValue(materialKey, out var geometry))
            {
                geometry = new FBXGeometry(geometryGroup, isQuad, polygon.MaterialIndex);
                geometryGroup.GeometriesDictionary.Add(materialKey, geometry);
            }
            return (FBXGeometry)geometry;
        }

        /// <summary>Loads vertex data.</summary>
        /// <param name="values">The vertices input values.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void VerticesByVertex(object[] values, FBXGeometryGroup geometryGroup)
        {
            // Three floats per vertex, and trailing values that do not form a full triple are
            // dropped. For example, 7 values give 2 vertices.
            var vertices = new Vector3[values.Length / 3];
            for (var i = 0; i < vertices.Length; i++)
            {
                var index = i * 3;
                var x = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[index + 1], CultureInfo.InvariantCulture);
                var z = Convert.ToSingle(values[index + 2], CultureInfo.InvariantCulture);
                var vertex = new Vector3(x, y, z);
                vertices[i] = vertex;
            }
            geometryGroup.Vertices = vertices;
        }

        /// <summary>Loads normal data.</summary>
        /// <param name="values">The vertices input values.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void NormalsByVertex(object[] values, FBXBlendShapeGeometryGroup geometryGroup)
        {
            // The same triple reading as VerticesByVertex, stored as the shape's normals.
            var normals = new Vector3[values.Length / 3];
            for (var i = 0; i < normals.Length; i++)
            {
                var index = i * 3;
                var x = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[index + 1], CultureInfo.InvariantCulture);
                var z = Convert.ToSingle(values[index + 2], CultureInfo.InvariantCulture);
                var normal = new Vector3(x, y, z);
                normals[i] = normal;
            }
            geometryGroup.Normals = normals;
        }
        
        /// <summary>Loads materials by polygon.</summary>
        /// <param name="values">The materials input values.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void MaterialsByPolygon(object[] values, FBXGeometryGroup geometryGroup)
        {
            // One value per polygon, consumed in polygon order, which is the order the polygons
            // were built from PolygonVertexIndex.
            var count = 0;
            foreach (var polygon in geometryGroup.Polygons)
            {
                var materialIndex = Convert.ToInt32(values[count++]);
                polygon.MaterialIndex = materialIndex;
            }
        }

        /// <summary>Loads materials using "allSame" mapping type.</summary>
        /// <param name="values">The materials input values.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void MaterialsAllSame(object[] values, FBXGeometryGroup geometryGroup)
        {
            // The first value applies to every polygon.
            var materialIndex = Convert.ToInt32(values[0]);
            foreach (var polygon in geometryGroup.Polygons)
            {
                polygon.MaterialIndex = materialIndex;
            }
        }

        /// <summary>Loads the UVs using "allSame" mapping type.</summary>
        /// <param name="values">The UVs input values.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        /// <param name="baseList">The destination <see cref="Vector2"/> list</param>
        /// <param name="onAddIndex">The action that adds the loaded index.</param>
        private static void UVsAllSame(object[] values, FBXGeometryGroup geometryGroup, IList<Vector2> baseList, Action<FBXPolygon, int> onAddIndex)
        {
            // The single UV is appended after any existing entries, and every corner of every
            // polygon refers to its index.
            var index = baseList.Count;
            var x = Convert.ToSingle(values[0], CultureInfo.InvariantCulture);
            var y = Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
            var uv = new Vector2(x, y);
            baseList.Add(uv);
            foreach (var polygon in geometryGroup.Polygons)
            {
                var indices = polygon.IndexToIndices;
                foreach (var i in indices)
                {
                    onAddIndex.Invoke(polygon, index);
                }
            }
        }

        /// <summary>Loads the normals using "allSame" mapping type.</summary>
        /// <param name="values">The normals input values.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void NormalsAllSame(object[] values, FBXGeometryGroup geometryGroup)
        {
            // The same pattern as UVsAllSame: one appended normal shared by all corners.
            var index = geometryGroup.NormalsList.Count;
            var x = Convert.ToSingle(values[0], CultureInfo.InvariantCulture);
            var y = Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
            var z = Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
            var normal = new Vector3(x, y, z);
            geometryGroup.NormalsList.Add(normal);
            foreach (var polygon in geometryGroup.Polygons)
            {
                var indices = polygon.IndexToIndices;
                foreach (var i in indices)
                {
                    polygon.NormalsIndicesList.Add(index);
                }
            }
        }

        /// <summary>Loads the colors using "allSame" mapping type.</summary>
        /// <param name="values">The colors input values.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void ColorsAllSame(object[] values, FBXGeometryGroup geometryGroup)
        {
            // Colors take four values, RGBA, and the one appended color is shared by all corners.
            var index = geometryGroup.ColorsList.Count;
            var r = Convert.ToSingle(values[0], CultureInfo.InvariantCulture);
            var g = Convert.ToSingle(values[1], CultureInfo.InvariantCulture);
            var b = Convert.ToSingle(values[2], CultureInfo.InvariantCulture);
            var a = Convert.ToSingle(values[3], CultureInfo.InvariantCulture);
            var color = new Color(r, g, b, a);
            geometryGroup.ColorsList.Add(color);
            foreach (var polygon in geometryGroup.Polygons)
            {
                var indices = polygon.IndexToIndices;
                foreach (var i in indices)
                {
                    polygon.ColorIndicesList.Add(index);
                }
            }
        }

        /// <summary>Loads the UVs using "byPolygonVertex" mapping type.</summary>
        /// <param name="values">The UVs input values.</param>
        /// <param name="valueIndices">The UVs input value indices.</param>
        /// <param name="byIndexMapping">Defines if a mapping by index will be used.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        /// <param name="baseIndexList">The destination <see cref="Vector2"/> list</param>
        /// <param name="onAddIndex">The action that adds the loaded index.</param>
        private static void UVsByPolygonVertex(object[] values, object[] valueIndices, bool byIndexMapping, FBXGeometryGroup geometryGroup, IList<Vector2> baseIndexList, Action<FBXPolygon, int> onAddIndex)
        {
            // UVs are appended after the existing entries, and baseIndex shifts every reference
            // into the shared list.
            var baseIndex = baseIndexList.Count;
            for (var index = 0; index < values.Length; index += 2)
            {
                var x = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[index + 1], CultureInfo.InvariantCulture);
                var uv = new Vector2(x, y);
                baseIndexList.Add(uv);
            }
            if (!byIndexMapping)
            {
                // Direct: the value index is the corner's flat position in PolygonVertexIndex,
                // namely the corners of all earlier polygons plus the corner's position in its own
                // polygon. For example, after a triangle and a quad (7 corners), corner 2 of the
                // third polygon uses value 9 + baseIndex.
                var polygonStart = 0;
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indices = polygon.IndexToIndices;
                    foreach (var i in indices)
                    {
                        var index = polygonStart + i; // Get index
                        var finalIndex = baseIndex + index; // Get the final UV index
                        onAddIndex.Invoke(polygon, finalIndex); // Add it as a UV index
                    }
                    polygonStart += polygon.VertexIndices.Count;
                }
            }
            else
            {
                // Indexed: the same flat position selects an entry of the index array, and that
                // entry selects the value.
                var polygonStart = 0;
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indexIndices = polygon.IndexToIndices;
                    foreach (var indexIndex in indexIndices)
                    {
                        var index = polygonStart + indexIndex;
                        var finalValueIndex = baseIndex + Convert.ToInt32(valueIndices[index]); // Get the final UV index
                        onAddIndex.Invoke(polygon, finalValueIndex);
                    }
                    polygonStart += polygon.VertexIndices.Count;
                }
            }
        }

        /// <summary>Loads the normals using "byPolygonVertex" mapping type.</summary>
        /// <param name="values">The normals input values.</param>
        /// <param name="valueIndices">The normals input value indices.</param>
        /// <param name="byIndexMapping">Defines if a mapping by index will be used.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void NormalsByPolygonVertex(object[] values, object[] valueIndices, bool byIndexMapping, FBXGeometryGroup geometryGroup)
        {
            // Normals are read as triples and appended after the existing entries. The
            // flat-position logic below matches UVsByPolygonVertex.
            var baseIndex = geometryGroup.NormalsList.Count;
            for (int i = 0; i < values.Length; i += 3)
            {
                var x = Convert.ToSingle(values[i], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[i + 1], CultureInfo.InvariantCulture);
                var z = Convert.ToSingle(values[i + 2], CultureInfo.InvariantCulture);
                var normal = new Vector3(x, y, z);
                geometryGroup.NormalsList.Add(normal);
            }
            if (!byIndexMapping)
            {
                var polygonStart = 0;
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var index = polygon.IndexToIndices;
                    foreach (var j in index)
                    {
                        var i = polygonStart + j; // Get index
                        var finalIndex = baseIndex + i; // Get the final normal index
                        polygon.NormalsIndicesList.Add(finalIndex); // Add it as a normal index
                    }
                    polygonStart += polygon.VertexIndices.Count;
                }
            }
            else
            {
                var polygonStart = 0;
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indexIndices = polygon.IndexToIndices;
                    foreach (var indexIndex in indexIndices)
                    {
                        var index = polygonStart + indexIndex;
                        var finalValueIndex = baseIndex + Convert.ToInt32(valueIndices[index]); // Get the final normal index
                        polygon.NormalsIndicesList.Add(finalValueIndex);
                    }
                    polygonStart += polygon.VertexIndices.Count;
                }
            }
        }

        /// <summary>Loads the colors using "byPolygonVertex" mapping type.</summary>
        /// <param name="values">The colors input values.</param>
        /// <param name="valueIndices">The colors input value indices.</param>
        /// <param name="byIndexMapping">Defines if a mapping by index will be used.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void ColorsByPolygonVertex(object[] values, object[] valueIndices, bool byIndexMapping, FBXGeometryGroup geometryGroup)
        {
            // Colors are read as four floats, RGBA, and appended after the existing entries. The
            // corner mapping matches UVsByPolygonVertex.
            var baseIndex = geometryGroup.ColorsList.Count;
            for (int i = 0; i < values.Length; i += 4)
            {
                var x = Convert.ToSingle(values[i], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[i + 1], CultureInfo.InvariantCulture);
                var z = Convert.ToSingle(values[i + 2], CultureInfo.InvariantCulture);
                var w = Convert.ToSingle(values[i + 3], CultureInfo.InvariantCulture);
                var color = new Color(x, y, z, w);
                geometryGroup.ColorsList.Add(color);
            }
            if (!byIndexMapping)
            {
                var polygonStart = 0;
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var index = polygon.IndexToIndices;
                    foreach (var j in index)
                    {
                        var i = polygonStart + j; // Get index
                        var finalIndex = baseIndex + i; // Get the final color index
                        polygon.ColorIndicesList.Add(finalIndex); // Add it as a color index
                    }
                    polygonStart += polygon.VertexIndices.Count;
                }
            }
            else
            {
                var polygonStart = 0;
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indexIndices = polygon.IndexToIndices;
                    foreach (var indexIndex in indexIndices)
                    {
                        var index = polygonStart + indexIndex;
                        var finalValueIndex = baseIndex + Convert.ToInt32(valueIndices[index]); // Get the final color index
                        polygon.ColorIndicesList.Add(finalValueIndex);
                    }
                    polygonStart += polygon.VertexIndices.Count;
                }
            }
        }
        
        /// <summary>Loads the UVs using "byVertex" mapping type.</summary>
        /// <param name="values">The UVs input values.</param>
        /// <param name="valueIndices">The UVs input value indices.</param>
        /// <param name="byIndexMapping">Defines if a mapping by index will be used.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        /// <param name="baseIndexList">The target UVs list.</param>
        /// <param name="onAddIndex">The action that adds the loaded index.</param>
        private static void UVsByVertex(object[] values, object[] valueIndices, bool byIndexMapping, FBXGeometryGroup geometryGroup, IList<Vector2> baseIndexList, Action<FBXPolygon, int> onAddIndex)
        {
            // UVs are appended after the existing entries, as in the per-corner variant.
            var baseIndex = baseIndexList.Count;
            for (var index = 0; index < values.Length; index += 2)
            {
                var x = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[index + 1], CultureInfo.InvariantCulture);
                var uv = new Vector2(x, y);
                baseIndexList.Add(uv);
            }
            if (!byIndexMapping)
            {
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indices = polygon.IndexToIndices;
                    foreach (var i in indices)
                    {
                        // By vertex: the corner's control-point index selects the value directly.
                        // For example, a corner on control point 5 uses UV 5 + baseIndex.
                        var index = polygon.VertexIndices[i]; // Get index
                        var finalIndex = baseIndex + index; // Get the final UV index
                        onAddIndex.Invoke(polygon, finalIndex); // Add it as a UV index
                    }
                }
            }
            else
            {
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indexIndices = polygon.IndexToIndices;
                    foreach (var indexIndex in indexIndices)
                    {
                        // Indexed by vertex: the control-point index selects an entry of the index
                        // array, which then selects the value.
                        var index = polygon.VertexIndices[indexIndex];
                        var finalValueIndex = baseIndex + Convert.ToInt32(valueIndices[index]); // Get the final UV index
                        onAddIndex.Invoke(polygon, finalValueIndex);
                    }
                }
            }
        }

        /// <summary>Loads the normals using "byVertex" mapping type.</summary>
        /// <param name="values">The normals input values.</param>
        /// <param name="valueIndices">The normals input value indices.</param>
        /// <param name="byIndexMapping">Defines if a mapping by index will be used.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void NormalsByVertex(object[] values, object[] valueIndices, bool byIndexMapping, FBXGeometryGroup geometryGroup)
        {
            // The same control-point lookup as UVsByVertex, applied to normal triples.
            var baseIndex = geometryGroup.NormalsList.Count;
            for (var index = 0; index < values.Length; index += 3)
            {
                var x = Convert.ToSingle(values[index], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[index + 1], CultureInfo.InvariantCulture);
                var z = Convert.ToSingle(values[index + 2], CultureInfo.InvariantCulture);
                var normal = new Vector3(x, y, z);
                geometryGroup.NormalsList.Add(normal);
            }
            if (!byIndexMapping)
            {
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indices = polygon.IndexToIndices;
                    foreach (var i in indices)
                    {
                        var index = polygon.VertexIndices[i]; // Get index
                        var finalIndex = baseIndex + index; // Get the final normal index
                        polygon.NormalsIndicesList.Add(finalIndex); // Add it as a normal index
                    }
                }
            }
            else
            {
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indexIndices = polygon.IndexToIndices;
                    foreach (var indexIndex in indexIndices)
                    {
                        var index = polygon.VertexIndices[indexIndex];
                        var finalValueIndex = baseIndex + Convert.ToInt32(valueIndices[index]); // Get the final normal index
                        polygon.NormalsIndicesList.Add(finalValueIndex);
                    }
                }
            }
        }

        /// <summary>Loads the colors using "byVertex" mapping type.</summary>
        /// <param name="values">The colors input values.</param>
        /// <param name="valueIndices">The colors input value indices.</param>
        /// <param name="byIndexMapping">Defines if a mapping by index will be used.</param>
        /// <param name="geometryGroup">The FBX geometry group.</param>
        private static void ColorsByVertex(object[] values, object[] valueIndices, bool byIndexMapping, FBXGeometryGroup geometryGroup)
        {
            // The same control-point lookup as UVsByVertex, applied to RGBA quadruples.
            var baseIndex = geometryGroup.ColorsList.Count;
            for (int i = 0; i < values.Length; i += 4)
            {
                var x = Convert.ToSingle(values[i], CultureInfo.InvariantCulture);
                var y = Convert.ToSingle(values[i + 1], CultureInfo.InvariantCulture);
                var z = Convert.ToSingle(values[i + 2], CultureInfo.InvariantCulture);
                var w = Convert.ToSingle(values[i + 3], CultureInfo.InvariantCulture);
                var color = new Color(x, y, z, w);
                geometryGroup.ColorsList.Add(color);
            }
            if (!byIndexMapping)
            {
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indices = polygon.IndexToIndices;
                    foreach (var i in indices)
                    {
                        var index = polygon.VertexIndices[i]; // Get index
                        var finalIndex = baseIndex + index; // Get the final color index
                        polygon.ColorIndicesList.Add(finalIndex); // Add it as a color index
                    }
                }
            }
            else
            {
                foreach (var polygon in geometryGroup.Polygons)
                {
                    var indexIndices = polygon.IndexToIndices;
                    foreach (var indexIndex in indexIndices)
                    {
                        var index = polygon.VertexIndices[indexIndex];
                        var finalValueIndex = baseIndex + Convert.ToInt32(valueIndices[index]); // Get the final color index
                        polygon.ColorIndicesList.Add(finalValueIndex);
                    }
                }
            }
        }
        
        /// <summary>Post-processes all geometries.</summary>
        private void PostProcessGeometries()
        {
            // The type test skips models without a geometry and models whose geometry is not an
            // FBXGeometryGroup.
            foreach (var model in _document.Models)
            {
                if (model.GeometryGroup is FBXGeometryGroup)
                {
                    PostProcessGeometry(model);
                }
            }
        }

        /// <summary>Processes an FBX material object.</summary>
        /// <param name="node">The FBX material node.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="name">The object name.</param>
        /// <param name="objectClass">The object class.</param>
        private FBXMaterial ProcessMaterial(FBXNode node, long objectId, string name, string objectClass)
        {
            var material = new FBXMaterial(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            // Material rows: the name at Data[0], cut after its last '|', the type at Data[1], and
            // the value at Data[4], or at Data[4..6] for colors and vectors.
            var allNodes = node.GetNodeByName(PropertiesName)?.GetAllNodes();
            if (allNodes != null)
            {
                foreach (var materialProperty in allNodes)
                {
                    string materialName = (string)materialProperty.Data[0];
                    // For example, "Group|Opacity" becomes "Opacity". A name without '|' is kept
                    // whole.
                    int separatorTextIndex = materialName.LastIndexOf('|');
                    if (separatorTextIndex >= 0)
                    {
                        materialName = materialName.Substring(separatorTextIndex + 1);
                    }
                    var materialType = (string)materialProperty.Data[1];
                    object propertyValue;
                    // The row's type decides how the value is converted. Number, double and float
                    // all become a float.
                    switch (materialType)
                    {
                        case "KString":
                        {
                            propertyValue = (string)materialProperty.Data[4];
                            break;  
                        }
                        case "Number":
                        case "double":
                        case "float":
                        {
                            propertyValue = Convert.ToSingle(materialProperty.Data[4], CultureInfo.InvariantCulture);
                            break;
                        }
                        case "ColorRGB":
                        case "Color":
                        {
                            propertyValue = ColorFromProperty(materialProperty.Data);
                            break;
                        }
                        case "Vector3D":
                        {
                            propertyValue = Vector3FromProperty(materialProperty.Data);
                            break;
                        }
                        case "Int":
                        {
                            propertyValue = Convert.ToInt32(materialProperty.Data[4]);
                            break;
                        }
                        // Unknown types are logged, and continue skips AddProperty for that row.
                        default:
                        {
                            ReaderBase.WriteLog("Unkown property type: " + materialType);
                            continue;
                        }
                    }
                    material.AddProperty(materialName, propertyValue);
                }
            }
            // MultiLayer and ShadingModel are plain child nodes with the value at Data[0].
            var multiLayerNode = node.GetNodeByName("MultiLayer");
            if (multiLayerNode != null)
            {
                material.MultiLayer = Convert.ToInt32(multiLayerNode.Data[0]);
            }
            var shadingModelNode = node.GetNodeByName("ShadingModel");
            if (shadingModelNode != null)
            {
                material.ShadingModel = (string)shadingModelNode.Data[0];
            }
            return material;
        }

        /// <summary>Processes an FBX model object.</summary>
        /// <param name="node">The FBX model node.</param>
        /// <param name="objectId">The model identifier.</param>
        /// <param name="name">The model name.</param>
        /// <param name="objectClass">The model class.</param>
        private FBXModel ProcessModel(FBXNode node, long objectId, string name, string objectClass)
        {
            var model = new FBXModel(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        // Rows not listed are ignored. Transform components are stored as vectors
                        // keyed by their matrix type.
                        switch (propertyNode.Data[0])
                        {
                            case "Visibility":
                            {
                                model.Visibility = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "RotationOrder":
                            {
                                model.RotationOrder = (FBXRotationOrder)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "InheritType":
                            {
                                model.InheritType = (FBXInheritType)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "Lcl Translation":
                            {
                                // Each component comes from Data[4..6] of its row.
                                model.Matrices.AddOrUpdate(FBXMatrixType.LclTranslation, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "RotationOffset":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.RotationOffset, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "RotationPivot":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.RotationPivot, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "PreRotation":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.PreRotation, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "Lcl Rotation":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.LclRotation, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "PostRotation":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.PostRotation, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "ScalingOffset":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.ScalingOffset, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "ScalingPivot":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.ScalingPivot, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "Lcl Scaling":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.LclScaling, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "GeometricTranslation":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.GeometricTranslation, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "GeometricRotation":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.GeometricRotation, MatrixFromProperty(propertyNode));
                                break;
                            }
                            case "GeometricScaling":
                            {
                                model.Matrices.AddOrUpdate(FBXMatrixType.GeometricScaling, MatrixFromProperty(propertyNode));
                                break;
                            }
                        }
                    }
                }
            }
            // Called once after every row has been read, so the local transform is composed from
            // the complete set of components.
            model.TransformMatrices();
            return model;
        }
        
        /// <summary>Post-processes all models.</summary>
        private void PostProcessModels()
        {
            // Runs after every other pass and converts each model's local position and rotation
            // once. Root models already carry the document orientation from ProcessConnections,
            // which is converted together with the rest.
            var scale = GetDocumentScale();
            foreach (var model in _document.Models)
            {
                model.LocalPosition = TransformVector(Matrix4x4.identity, scale, model.LocalPosition);
                model.LocalRotation = TransformQuaternion(model.LocalRotation);
            }
        }

        /// <summary>Processes an FBX layered texture object.</summary>
        /// <param name="node">The FBX layered texture node.</param>
        /// <param name="objectId">The layered texture identifier.</param>
        /// <param name="name">The layered texture name.</param>
        /// <param name="objectClass">The layered texture class.</param>
        private FBXLayeredTexture ProcessLayeredTexture(FBXNode node, long objectId, string name, string objectClass)
        {
            var layeredTexture = new FBXLayeredTexture(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        // Rows not listed are left to ProcessTextureSubType, which reads the
                        // shared texture rows from the same node.
                        switch ((string)propertyNode.Data[0])
                        {
                            case "BlendModes":
                            {
                                layeredTexture.BlendModes = (FBXTextureBlendMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "LayeredTexture":
                            {
                                // The layer weights array sits at Data[4] of the LayeredTexture
                                // row.
                                layeredTexture.Weights = FloatArrayFromProperty(propertyNode.Data[4]);
                                break;
                            }
                        }
                    }
                }
            }
            // The node has already been switched to the template for definitions, so the shared
            // reader sees the same rows.
            return (FBXLayeredTexture)ProcessTextureSubType(node, objectId, layeredTexture);
        }
        
        /// <summary>Processes an FBX texture object.</summary>
        /// <param name="node">The FBX texture node.</param>
        /// <param name="objectId">The texture identifier.</param>
        /// <param name="name">The texture name.</param>
        /// <param name="objectClass">The texture class.</param>
        private FBXTexture ProcessTexture(FBXNode node, long objectId, string name, string objectClass)
        {
            var texture = new FBXTexture(_document, name, objectId, objectClass);
            texture.Id = objectId.GetHashCode();
            // Templates step into PropertyTemplate before the shared texture properties are read.
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            return ProcessTextureSubType(node, objectId, texture);
        }

        /// <summary>Processes an FBX texture object.</summary>
        /// <param name="node">The FBX texture node.</param>
        /// <param name="objectId">The texture identifier.</param>
        /// <param name="texture">The texture instance.</param>
        private static FBXTexture ProcessTextureSubType(FBXNode node, long objectId, FBXTexture texture)
        {
            // Rows not listed are ignored. Vectors read Data[4..6], cropping reads Data[4..7], and
            // the rest read Data[4].
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        var name = (string)propertyNode.Data[0];
                        switch (name)
                        {
                            case "TextureTypeUse":
                            {
                                texture.TextureTypeUse = (FBXTextureUse6)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "Texture alpha":
                            {
                                texture.TextureAlpha = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                            case "CurrentMappingType":
                            {
                                texture.CurrentMappingType = (FBXUnifiedMappingType)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "WrapModeU":
                            {
                                texture.TextureWrapModeU = (FBXWrapMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "WrapModeV":
                            {
                                texture.TextureWrapModeV = (FBXWrapMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "UVSwap":
                            {
                                texture.UVSwap = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "PremultiplyAlpha":
                            {
                                texture.PremultiplyAlpha = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "Translation":
                            {
                                texture.Translation = Vector3FromProperty(propertyNode.Data);
                                break;
                            }
                            case "Rotation":
                            {
                                texture.Rotation = Vector3FromProperty(propertyNode.Data);
                                break;
                            }
                            case "Scaling":
                            {
                                texture.Scaling = Vector3FromProperty(propertyNode.Data);
                                break;
                            }
                            case "TextureRotationPivot":
                            {
                                texture.TextureRotationPivot = Vector3FromProperty(propertyNode.Data);
                                break;
                            }
                            case "TextureScalingPivot":
                            {
                                texture.TextureScalingPivot = Vector3FromProperty(propertyNode.Data);
                                break;
                            }
                            case "CurrentTextureBlendMode":
                            {
                                texture.CurrentTextureBlendMode = (FBXBlendMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "UVSet":
                            {
                                texture.UVSet = (string)propertyNode.Data[4];
                                break;
                            }
                            case "UseMaterial":
                            {
                                texture.UseMaterial = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "UseMipMap":
                            {
                                texture.UseMipMap = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "AlphaSource":
                            {
                                texture.AlphaSource = (FBXAlphaSource)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "Cropping":
                            {
                                texture.Cropping = Vector4FromProperty(propertyNode.Data);
                                break;
                            }
                        }
                    }
                }
            }
            // Names and paths are plain child nodes with the value at Data[0].
            var textureNameNode = node.GetNodeByName("TextureName");
            if (textureNameNode != null)
            {
                texture.TextureName = (string)textureNameNode.Data[0];
            }
            var mediaNode = node.GetNodeByName("Media");
            if (mediaNode != null)
            {
                texture.Media = (string)mediaNode.Data[0];
            }
            var filenameNode = node.GetNodeByName("Filename");
            if (filenameNode != null)
            {
                texture.FullFilename = (string)filenameNode.Data[0];
            }
            var relativeFilenameNode = node.GetNodeByName("RelativeFilename");
            if (relativeFilenameNode != null)
            {
                texture.RelativeFilename = (string)relativeFilenameNode.Data[0];
            }
            var modelUVTranslationNode = node.GetNodeByName("ModelUVTranslation");
            if (modelUVTranslationNode != null)
            {
                // ModelUVTranslation and ModelUVScaling read Data[0] and Data[1] of their nodes.
                texture.ModelUVTranslation = Vector2FromProperty(modelUVTranslationNode.Data);
            }
            var modelUVScalingNode = node.GetNodeByName("ModelUVScaling");
            if (modelUVScalingNode != null)
            {
                texture.ModelUVScaling = Vector2FromProperty(modelUVScalingNode.Data);
            }
            var texture_Alpha_SourceNode = node.GetNodeByName("Texture_Alpha_Source");
            if (texture_Alpha_SourceNode != null)
            {
                texture.Texture_Alpha_Source = (string)texture_Alpha_SourceNode.Data[0];
            }
            var typeNode = node.GetNodeByName("Type");
            if (typeNode != null)
            {
                texture.Type = (string)typeNode.Data[0];
            }
            return texture;
        }
        
        /// <summary>Processes an FBX video object.</summary>
        /// <param name="node">The FBX video node.</param>
        /// <param name="objectId">The video identifier.</param>
        /// <param name="name">The video name.</param>
        /// <param name="objectClass">The video class.</param>
        private FBXVideo ProcessVideo(FBXNode node, long objectId, string name, string objectClass)
        {
            var video = new FBXVideo(_document, name, objectId, objectClass);
            if (objectId == -1)
            {
                node = node.GetNodeByName(PropertiesTemplateName);
            }
            var properties70Node = node.GetNodeByName(PropertiesName);
            if (properties70Node != null)
            {
                var allNodes = properties70Node.GetAllNodes();
                if (allNodes != null)
                {
                    foreach (var propertyNode in allNodes)
                    {
                        // Rows not listed are ignored, and every value is read from Data[4], with
                        // Color reading Data[4..6].
                        var parameter = (string)propertyNode.Data[0];
                        switch (parameter)
                        {
                            case "Path":
                            {
                                video.Path = (string)propertyNode.Data[4];
                                break;
                            }
                            case "RelPath":
                            {
                                video.RelPath = (string)propertyNode.Data[4];
                                break;
                            }
                            case "Color":
                            {
                                video.Color = ColorFromProperty(propertyNode.Data);
                                break;
                            }
                            case "ClipIn":
                            {
                                video.ClipIn = Convert.ToInt64(propertyNode.Data[4]);
                                break;
                            }
                            case "ClipOut":
                            {
                                video.ClipOut = Convert.ToInt64(propertyNode.Data[4]);
                                break;
                            }
                            case "AccessMode":
                            {
                                video.AccessMode = (FBXAccessMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "Mute":
                            {
                                video.Mute = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "ImageSequence":
                            {
                                video.ImageSequence = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "ImageSequenceOffset":
                            {
                                video.ImageSequenceOffset = Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "FrameRate":
                            {
                                video.FrameRate = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                            case "LastFrame":
                            {
                                video.LastFrame = Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "Width":
                            {
                                video.Width = Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "Height":
                            {
                                video.Height = Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "StartFrame":
                            {
                                video.StartFrame = Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "StopFrame":
                            {
                                video.StopFrame = Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                            case "PlayOffset":
                            {
                                video.PlayOffset = Convert.ToSingle(propertyNode.Data[4], CultureInfo.InvariantCulture);
                                break;
                            }
                            case "FreeRunning":
                            {
                                video.FreeRunning = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "Loop":
                            {
                                video.Loop = Convert.ToInt32(propertyNode.Data[4]) == 1;
                                break;
                            }
                            case "Offset":
                            {
                                video.Offset = Convert.ToInt64(propertyNode.Data[4]);
                                break;
                            }
                            case "InterlaceMode":
                            {
                                video.InterlaceMode = (FBXInterlaceMode)Convert.ToInt32(propertyNode.Data[4]);
                                break;
                            }
                        }
                    }
                }
            }
            // Filename, RelativeFilename, Type and UseMipMap are plain child nodes with the value
            // at Data[0].
            var filenameNode = node.GetNodeByName("Filename");
            if (filenameNode != null)
            {
                video.Filename = (string)filenameNode.Data[0];
            }
            var relativeFilenameNode = node.GetNodeByName("RelativeFilename");
            if (relativeFilenameNode != null)
            {
                video.RelativeFilename = (string)relativeFilenameNode.Data[0];
            }
            var typeNode = node.GetNodeByName("Type");
            if (typeNode != null)
            {
                video.Type = (string)typeNode.Data[0];
            }
            var useMipMapNode = node.GetNodeByName("UseMipMap");
            if (useMipMapNode != null)
            {
                video.UseMipMap = Convert.ToInt32(useMipMapNode.Data[0]) == 1;
            }
            var contentNode = node.GetNodeByName("Content");
            // Matches a node whose Data array is not null. The embedded bytes are taken from
            // Data[0], which is expected to be a byte array.
            if (contentNode is { Data: not null })
            {
                video.Content = (byte[])contentNode.Data[0];
                // The node's Data is cleared afterwards, so the parsed tree no longer holds a
                // reference to the embedded bytes.
                contentNode.Data = null;
            }
            return video;
        }
    }
}
