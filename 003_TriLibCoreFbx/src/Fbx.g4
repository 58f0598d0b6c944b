// Grammar of the ASCII FBX format (7.x), as read by FbxAsciiReader.
// The generated FbxParser.cs, FbxLexer.cs, IFbxListener.cs and IFbxVisitor.cs are committed;
// README says how to regenerate them (ANTLR 4.7.2, CSharp target).
grammar Fbx;

// A file is a list of nodes.
document
    : nodeList EOF
    ;

nodeList
    : node*
    ;

// A typed array: "Vertices: *24 { a: 0,0,0,... }"; an empty one may leave out "a:".
array
    : '*' NUMBER '{' ( IDENTIFIER ':' dataList? )? '}'
    ;

// "Name: values { children }"; values and children are both optional.
node
    : IDENTIFIER ':' ( array | dataList )? ( '{' nodeList '}' )?
    ;

// Values split by commas; embedded content starts with an empty value ("Content: ,").
dataList
    : ','? dataValue ( ',' dataValue )*
    ;

// A number, a quoted string, or a bare word such as the flags T, Y, N.
dataValue
    : NUMBER
    | STRING
    | IDENTIFIER
    ;

NUMBER
    : '-'? ( DIGIT+ ( '.' DIGIT* )? | '.' DIGIT+ ) ( [eE] [+-]? DIGIT+ )?
    | '-'? DIGIT+ '.#' [A-Z]+
    ;

STRING
    : '"' ~["]* '"'
    ;

IDENTIFIER
    : [A-Za-z_] [A-Za-z0-9_|-]*
    ;

COMMENT
    : ';' ~[\r\n]* -> skip
    ;

WS
    : [ \t\r\n]+ -> skip
    ;

fragment DIGIT
    : [0-9]
    ;
