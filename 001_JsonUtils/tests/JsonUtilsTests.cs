/*
 * Checks the JsonUtils string conversions with xUnit against literal inputs: CSV to JSON and back,
 * nesting, key-value pairing, merging, whitespace removal and quoted-field splitting. Expected
 * text is built with NL so its line breaks match the platform's separator.
 */
using System;
using System.IO;
using Xunit;
using JsonUtils;
using J = JsonUtils.JsonUtils;

public class JsonUtilsTests
{
    static readonly string NL = Environment.NewLine;

    [Fact]
    public void CsvToJson_HeaderRow_GivesObjects_QuotedCommasKept_BlankLinesDropped()
    {
        var csv = "name,city" + NL + "\"Smith, John\",Oslo" + NL + NL + "Ann,\"Rome\"" + NL;
        Assert.Equal("[{\"name\":\"Smith, John\",\"city\":\"Oslo\"},{\"name\":\"Ann\",\"city\":\"Rome\"}]", csv.CsvToJson());
    }

    [Fact]
    public void CsvToJson_NoHeader_GivesArrays_PrettyOrUgly_WithChosenNewline()
    {
        // With ";" as the row separator and no header, each row becomes an array, and the trailing
        // comma gives an empty string field.
        Assert.Equal("[[\"a\",\"b\"],[\"c\",\"\"]]", "a,b;c,".CsvToJson(false, JsonFormat.Ugly, ";"));
        Assert.Equal("[" + NL + "  [" + NL + "    \"a\"" + NL + "  ]" + NL + "]", "a".CsvToJson(false));
    }

    [Fact]
    public void CsvToJson_Errors()
    {
        Assert.Throws<ArgumentNullException>(() => " ".CsvToJson());
        // A header followed only by blank lines must throw InvalidDataException.
        Assert.Throws<InvalidDataException>(() => ("a,b" + NL + NL).CsvToJson());
        // So must a row with three fields under a two-field header.
        Assert.Throws<InvalidDataException>(() => ("a,b" + NL + "1,2,3").CsvToJson());
    }

    /// <summary>
    /// Object arrays give a header row of keys; nested arrays give one row each, with null as an
    /// empty field and deeper arrays dropped; a flat scalar array gives a single row, with true
    /// printed as True.
    /// </summary>
    [Theory]
    [InlineData("[{\"a\":1,\"b\":\"x\"},{\"a\":2,\"b\":\"y\"}]", "a,b|1,x|2,y")]
    [InlineData("[[1,\"x\",[9]],[2]]", "1,x|2")]
    [InlineData("[1,\"x\",true]", "1,x,True")]
    [InlineData("[[1,null],[2]]", "1,|2")]
    [InlineData("[1,null,\"x\"]", "1,,x")]
    public void JsonToCsv_ObjectsArraysOrScalars(string json, string expected)
    {
        Assert.Equal(expected.Replace("|", NL), json.JsonToCsv());
    }

    [Fact]
    public void JsonToCsv_Errors()
    {
        Assert.Throws<ArgumentNullException>(() => "".JsonToCsv());
        var ex = Assert.Throws<InvalidDataException>(() => "{\"a\":1}".JsonToCsv());
        Assert.Equal("string must be parseable as a JSON array", ex.Message);
    }

    [Fact]
    public void NamedArray_NestsConvertedCsvUnderKey()
    {
        var csv = "id" + NL + "7";
        Assert.Equal("{\"rows\":[{\"id\":\"7\"}]}", J.NamedArray(csv, "rows"));
        Assert.Equal("{" + NL + "  \"r\": [" + NL + "    [" + NL + "      \"7\"" + NL + "    ]" + NL + "  ]" + NL + "}",
            J.NamedArray("7", "r", false, JsonFormat.Pretty));
    }

    [Fact]
    public void PairStrings_PairsKeysWithValues_KeepsEmptyEntries()
    {
        // Empty entries on either side are kept, so "a,,c" and "1,2," pair an empty key with "2"
        // and give "c" an empty value.
        Assert.Equal("{\"a\":\"1\",\"\":\"2\",\"c\":\"\"}", J.PairStrings("a,,c", "1,2,"));
        Assert.Throws<InvalidDataException>(() => J.PairStrings("a,b", "1"));
    }

    [Fact]
    public void ConcatenateJsonStrings_MergesInOrder_LaterValueWins()
    {
        Assert.Equal("{\"a\":1,\"b\":3,\"c\":4}", J.ConcatenateJsonStrings("{\"a\":1,\"b\":2}", "{\"b\":3,\"c\":4}"));
    }

    [Fact]
    public void Uglify_RemovesWhitespaceOutsideStrings_KeepsEscapedQuotes()
    {
        Assert.Equal("{\"a b\":\"x \\\" y\",\"c\":[1,2]}", "{ \"a b\" : \"x \\\" y\",\n \"c\": [ 1, 2 ] }".Uglify());
    }

    [Fact]
    public void SplitQuotedLine_KeepsQuotedFieldWhole_StripsQuotesUnlessAsked()
    {
        Assert.Equal(new[] { "a", "b,c", "" }, "a,\"b,c\",".SplitQuotedLine());
        Assert.Equal(new[] { "a", "\"b,c\"" }, "a,\"b,c\"".SplitQuotedLine(false));
    }
}
