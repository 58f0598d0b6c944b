using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Antlr4.Runtime;

namespace TriLibCore.Fbx.Reader
{
    /// <summary>
    /// Reads an ASCII FBX file into the node tree: FbxLexer and FbxParser (generated from Fbx.g4)
    /// parse it, and this visitor builds the nodes bottom-up. Arrays become object[]; the
    /// base64 text of a "Content" node becomes its bytes.
    /// </summary>
    public class FbxAsciiReader : FbxBaseVisitor<object>
    {
        /// <summary>Parses the whole file; a syntax error throws.</summary>
        public static FBXNode ReadDocument(byte[] data)
        {
            var lexer = new FbxLexer(new AntlrInputStream(Encoding.UTF8.GetString(data)));
            lexer.RemoveErrorListeners();
            lexer.AddErrorListener(new ThrowingErrorListener());
            var parser = new FbxParser(new CommonTokenStream(lexer));
            parser.RemoveErrorListeners();
            parser.ErrorHandler = new BailErrorStrategy();
            return (FBXNode)new FbxAsciiReader().VisitDocument(parser.document());
        }

        public override object VisitDocument(FbxParser.DocumentContext context)
        {
            return new FBXNode { Name = "", Data = new object[0], Nodes = (ILookup<string, FBXNode>)VisitNodeList(context.nodeList()) };
        }

        /// <summary>The nodes by name in file order; null when there are none.</summary>
        public override object VisitNodeList(FbxParser.NodeListContext context)
        {
            var nodes = context.node();
            return nodes.Length == 0 ? null : nodes.Select(n => (FBXNode)VisitNode(n)).ToLookup(n => n.Name);
        }

        public override object VisitNode(FbxParser.NodeContext context)
        {
            var node = new FBXNode { Name = context.IDENTIFIER().GetText() };
            if (context.array() != null)
            {
                node.Data = new[] { VisitArray(context.array()) };
            }
            else if (context.dataList() != null)
            {
                node.Data = (object[])VisitDataList(context.dataList());
            }
            else
            {
                node.Data = new object[0];
            }
            if (node.Name == "Content" && node.Data.Length > 0)
            {
                node.Data = new object[] { Convert.FromBase64String(string.Concat(node.Data.OfType<string>())) };
            }
            if (context.nodeList() != null)
            {
                node.Nodes = (ILookup<string, FBXNode>)VisitNodeList(context.nodeList());
            }
            return node;
        }

        public override object VisitArray(FbxParser.ArrayContext context)
        {
            return context.dataList() == null ? new object[0] : VisitDataList(context.dataList());
        }

        public override object VisitDataList(FbxParser.DataListContext context)
        {
            return context.dataValue().Select(VisitDataValue).ToArray();
        }

        /// <summary>A whole number as long, other numbers as double, strings without quotes, bare words as text.</summary>
        public override object VisitDataValue(FbxParser.DataValueContext context)
        {
            var text = context.GetText();
            if (context.STRING() != null)
            {
                return text.Substring(1, text.Length - 2).Replace("&quot;", "\"");
            }
            if (context.NUMBER() == null)
            {
                return text;
            }
            if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var integer))
            {
                return integer;
            }
            if (text.Contains("#"))
            {
                return text.Contains("#INF") ? (text.StartsWith("-") ? double.NegativeInfinity : double.PositiveInfinity) : double.NaN;
            }
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>Turns a lexer error into an exception instead of a console message.</summary>
        private class ThrowingErrorListener : IAntlrErrorListener<int>
        {
            public void SyntaxError(TextWriter output, IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
            {
                throw new InvalidDataException("FBX syntax error at line " + line + ": " + msg);
            }
        }
    }
}
