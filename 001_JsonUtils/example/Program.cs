/*
 * Calls each JsonUtils helper once on a small literal input and prints the result, using
 * extension-method syntax on strings and the J alias for the static helpers.
 */
using System;
using JsonUtils;
using J = JsonUtils.JsonUtils;

var csv = "name,order" + Environment.NewLine + "\"Smith, John\",2";
Console.WriteLine("CsvToJson:              " + csv.CsvToJson());
// The CSV rows are joined with " | " so the output stays on one console line.
Console.WriteLine("JsonToCsv:              " + "[{\"name\":\"Ann\",\"order\":3}]".JsonToCsv().Replace(Environment.NewLine, " | "));
Console.WriteLine("NamedArray:             " + J.NamedArray(csv, "orders"));
Console.WriteLine("PairStrings:            " + J.PairStrings("a,b", "1,2"));
Console.WriteLine("ConcatenateJsonStrings: " + J.ConcatenateJsonStrings("{\"a\":1}", "{\"a\":2,\"b\":3}"));
Console.WriteLine("Uglify:                 " + "{ \"a b\" : [ 1, 2 ] }".Uglify());
Console.WriteLine("SplitQuotedLine:        " + string.Join(" | ", "x,\"y,z\"".SplitQuotedLine()));
