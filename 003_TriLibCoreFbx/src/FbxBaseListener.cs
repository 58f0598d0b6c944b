using System;
using System.CodeDom.Compiler;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;

namespace TriLibCore.Fbx {
	using IToken = Antlr4.Runtime.IToken;
	using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
	using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;

/// <summary>
/// This class provides an empty implementation of <see cref="IFbxListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("ANTLR", "4.7")]
[System.CLSCompliant(false)]
public class FbxBaseListener : IFbxListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="FbxParser.document"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDocument([NotNull] FbxParser.DocumentContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="FbxParser.document"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDocument([NotNull] FbxParser.DocumentContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="FbxParser.nodeList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNodeList([NotNull] FbxParser.NodeListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="FbxParser.nodeList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNodeList([NotNull] FbxParser.NodeListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="FbxParser.array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArray([NotNull] FbxParser.ArrayContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="FbxParser.array"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArray([NotNull] FbxParser.ArrayContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="FbxParser.node"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNode([NotNull] FbxParser.NodeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="FbxParser.node"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNode([NotNull] FbxParser.NodeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="FbxParser.dataList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDataList([NotNull] FbxParser.DataListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="FbxParser.dataList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDataList([NotNull] FbxParser.DataListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="FbxParser.dataValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDataValue([NotNull] FbxParser.DataValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="FbxParser.dataValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDataValue([NotNull] FbxParser.DataValueContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
} // namespace TriLibCore.Fbx
