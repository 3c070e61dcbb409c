/*
 * Converts between CSV text and JSON with Newtonsoft.Json, and also merges JSON objects, pairs
 * comma-separated keys with values and strips whitespace from JSON. CSV input is split into lines,
 * each line is split into fields by SplitQuotedLine, and the fields become either objects keyed by
 * the header fields or plain arrays. JSON input goes the other way: it is loaded into Csv and Row,
 * whose ToString methods join fields with commas and rows with Environment.NewLine. Compact output
 * comes from Uglify, which removes whitespace outside quoted strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonUtils	
{
    public enum JsonFormat { Pretty, Ugly };

	public class Row
	{
		public Row()
		{
			Items = new List<string> ();
		}

		public Row(string[] items) : this()
		{
			Items.AddRange (items);
		}

		public List<string> Items { get; set; }

		public bool IsEmpty 
		{
			get {
				return Items.Count == 0;
			}
		}

		public override string ToString()
		{
			return string.Join (",", Items.ToArray ());
		}
	}

	public class Csv
	{
		public Csv()
		{
			Body = new List<Row> ();
			Header = new Row ();
		}

		public Row Header	{ get; set; }

		public List<Row> Body { get; set; }

		/// <summary>
		/// The header goes first only when it has items, so a Csv with an empty header yields just
		/// the body rows. A new list is built on each read.
		/// </summary>
		public List<Row> Data
		{
			get
			{
				List<Row> headerList = new List<Row> ();

				if (!Header.IsEmpty) 
				{
					headerList.Add (Header	);
				}
				return headerList.Concat (Body).ToList();
			}
		}


		public override string ToString()
		{
			var rows = Data.Select (row => row.ToString());
			return string.Join (Environment.NewLine, rows.ToArray());
		}
	}

    public static class JsonUtils
    {
        public static string ConcatenateJsonStrings(params string[] jsonStrings)
        {
            JContainer mergedObjects = new JObject();

            foreach (string json in jsonStrings)
            {
                try
                {
                    // Each argument must parse as a JSON object. Objects are merged into the
                    // running result in argument order.
                    mergedObjects.Merge(JObject.Parse(json));
                }
                catch (Exception e) { throw e; }
            }

            return mergedObjects.ToString().Uglify();
        }

        public static string PairStrings(string keys, string vals)
        {
            JObject obj = new JObject();

            // StringSplitOptions.None keeps empty entries, so "a,,b" gives three keys, and keys
            // stay aligned with values by position. Values are stored as JSON strings, and a
            // duplicate key makes Add throw.
            var keyList = keys.Split(new string[] { "," }, StringSplitOptions.None);
            var valList = vals.Split(new string[] { "," }, StringSplitOptions.None);

            if (keyList.Count() != valList.Count())
                throw new System.IO.InvalidDataException("key and value counts must be equal");

            obj.Add(keyList.Zip(valList, (key, value) => new JProperty(key, value)));
            
            return obj.ToString().Uglify();
        }

        public static string CsvToJson(this string csvString, bool headerRow, JsonFormat format, string newlineStr)
        {
            if (string.IsNullOrWhiteSpace(csvString))
                throw new ArgumentNullException("string cannot be null, empty, or whitespace");

            // Empty lines are dropped, so a header needs at least one non-empty data line after it
            // to pass the next check.
            string[] rows = csvString.Split(new string[] { newlineStr }, System.StringSplitOptions.RemoveEmptyEntries);

            if (headerRow && rows.Length < 2)
                throw new System.IO.InvalidDataException("string must have multiple rows");

            var headers = headerRow ? rows.First().SplitQuotedLine() : null;

            JArray jArr = new JArray();

            // Starting at 1 skips the header line when there is one.
            for (int row = headerRow ? 1 : 0; row < rows.Count(); row++)
            {
                var values = rows[row].SplitQuotedLine(true);

                if (headerRow)
                {
                    // For example, header "a,b" with line "1,2" gives {"a":"1","b":"2"}, but line
                    // "1,2,3" throws.
                    if (values.Count() != headers.Count())
                        throw new System.IO.InvalidDataException("field count must match header count");
                    jArr.Add(new JObject(headers.Zip(values, (key, value) => new JProperty(key, value))));
                }
                else
                {
                    jArr.Add(new JArray(values.ToArray()));
                }
            }

            string output = "";
            // Only Pretty and Ugly produce text; any other enum value returns the empty string.
            switch (format)
            {
                case JsonFormat.Pretty:
                    output = jArr.ToString();
                    break;
                case JsonFormat.Ugly:
                    output = jArr.ToString().Uglify();
                    break;
            }

            return output;
        }

        public static string CsvToJson(this string csvString, bool headerRow, JsonFormat format)
        {
            return CsvToJson(csvString, headerRow, format, Environment.NewLine);
        }

        public static string CsvToJson(this string csvString, bool headerRow)
        {
            return CsvToJson(csvString, headerRow, JsonFormat.Pretty);
        }

        /// <summary>
        /// Defaults are a header row, compact output and Environment.NewLine as the line separator.
        /// </summary>
        public static string CsvToJson(this string csvString)
        {
            return CsvToJson(csvString, true, JsonFormat.Ugly);
        }

        public static string JsonToCsv(this string jsonString)
        {
            if (string.IsNullOrWhiteSpace(jsonString))
                throw new ArgumentNullException("string cannot be null, empty, or whitespace");

            JArray jsonArray = null;

            try
            {
                jsonArray = JsonConvert.DeserializeObject<JArray>(jsonString);
            }
            catch (InvalidCastException ex)
            {
                throw new InvalidDataException("string must be parseable as a JSON array", ex);
            }  

            var csv = new Csv();

            // The shape is chosen by the children. If any element is an object, the header comes
            // from the first object's property names. Each row takes its object's values in that
            // object's own property order, with no matching by name.
            if (jsonArray.Children<JObject> ().Count () > 0)
            {
                var objs = jsonArray.Children<JObject>();
                csv.Header.Items.AddRange(objs.First().Properties().Select(prop => prop.Name).ToArray());
                objs.ToList().ForEach(row => csv.Body.Add(new Row(row.Properties().Select(prop => prop.Value.ToString()).ToArray())));
            }
            else if (jsonArray.Children<JArray>().Count() > 0)
            {
                // For an array of arrays, each inner array becomes a row, and only its JValue
                // children are kept.
                jsonArray.Children<JArray>().ToList().ForEach(row => csv.Body.Add (new Row (row.Children<JValue> ().Select(value => value.ToString()).ToArray())));
            }
            else
            {
                // For an array of primitives, all values form a single row with no header.
                var values = jsonArray.Children<JValue>();
                csv.Body.Add(new Row (values.Select (jval => jval.ToString()).ToArray ()));
            }

            return csv.ToString();
        }

        public static string NamedArray(string csvString, string key, bool headerRow, JsonFormat format)
        {
            // The formatted CSV result is parsed back and wrapped under the key, so key "rows"
            // gives {"rows":[...]}.
            JArray array = JArray.Parse(csvString.CsvToJson(headerRow, format));
            JObject result = new JObject(new JProperty(key, array));

            string output = "";
            switch (format)
            {
                case JsonFormat.Pretty:
                    output = result.ToString();
                    break;
                case JsonFormat.Ugly:
                    output = result.ToString().Uglify();
                    break;
            }
            return output;
        }

        public static string NamedArray(string csvString, string key)
        {
            return NamedArray(csvString, key, true, JsonFormat.Ugly);
        }


        public static string Uglify(this string json)
        {
            // Group 1 captures a whole quoted string, including escaped characters, so the
            // replacement keeps it unchanged. Whitespace runs match with group 1 empty and are
            // removed. For example, { "a b": 1 } becomes {"a b":1}.
            return Regex.Replace(json, @"(""(?:[^""\\]|\\.)*"")|\s+", "$1");
        }

        public static List<string> SplitQuotedLine(this string csvString, bool stripQuotes = true)
        {
            List<string> output = new List<string>();

            // The lookbehind starts each match at the line start or just after a comma. A field is
            // either a quoted run, where "" is an escaped quote, or any run of non-comma
            // characters. For example, a,"b,c",d gives a, "b,c" and d, and a trailing comma gives
            // an empty last field.
            var regex = new Regex("(?<=^|,)(\"(?:[^\"]|\"\")*\"|[^,]*)");

            foreach (var item in regex.Matches(csvString))
            {
                var value = item.ToString();
                // Stripping removes every quote character, including the doubled ones inside a
                // field.
                if (stripQuotes)
                    value = value.Replace("\"", string.Empty);
                output.Add(value);
            }

            return output;
        }
    }
}
