grammar Action;

// Text of OutputNodeConvert.Serialize: { "Node" : value, value } ; Null ; "text" ; 12 ; 1.50000 ; True ; [ value, value ]

main
    : (action | NULL)* EOF
    ;

action
    : '{' header ':' arguments '}'
    ;

header
    : STRING
    | DIGITS
    ;

arguments
    : value (',' value)*
    ;

value
    : action
    | object
    | array
    | NUMBER
    | DIGITS
    | STRING
    | BOOLEAN
    | NULL
    ;

object
    : '{' arguments? '}'
    ;

array
    : '[' arguments? ']'
    ;

BOOLEAN : 'True' | 'False' | 'true' | 'false' ;
NULL    : 'Null' | 'null' ;
NUMBER  : '-'? [0-9]* '.' [0-9]+ ([eE] [+-]? [0-9]+)? | '-'? [0-9]+ [eE] [+-]? [0-9]+ ;
DIGITS  : '-'? [0-9]+ ;
STRING  : '"' ~["]* '"' ;
WS      : [ \t\r\n]+ -> skip ;
