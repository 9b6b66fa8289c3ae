/*
 * Reads a comma-separated file into lines and runs two LINQ queries over them. The first pulls one
 * field from each line. The second converts every field after the first to int and then walks the
 * rows column by column. Start and Main run the same steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class ReadText : MonoBehaviour
{
    private void Start()
    {
        const string inf = @"C:\Users\Public\TestFolder\abc.csv";

        //Read the file into a list of lines
        var strs = File.ReadAllLines(inf);

        int examNum = 3;

        // Passing examNum + 1 makes the query read index 4, the fifth field, because elements
        // holds the whole split line including its first field.
        SingleColumn(strs, examNum + 1);

        Console.WriteLine();

        MultiColumns(strs);

        Console.WriteLine("Press any key to exit");
    }
    private static void Main(string[] args)
    {
        const string inf = @"C:\Users\Public\TestFolder\abc.csv";

        //Read the file into a list of lines
        var strs = File.ReadAllLines(inf);

        int examNum = 3;

        SingleColumn(strs, examNum + 1);

        Console.WriteLine();
        
        MultiColumns(strs);

        Console.WriteLine("Press any key to exit");
    }

    static void SingleColumn(IEnumerable<string> strs, int examNum)
    {
        Console.WriteLine("Single Column Query:");

        var scores = from line in strs
                     let pair = new Pair<string, string[]>(line, line.Split(','))
                     select pair.elements[examNum];

        // The query is lazy, so each line is split and indexed here in ToList; a line with too few
        // fields throws at this point.
        var avg = scores.ToList();

        Console.WriteLine("Exam #{0}", examNum);
    }

    static void MultiColumns(IEnumerable<string> strs)
    {
        Console.WriteLine("Multi Column Query:");

        var pairs = from line in strs
                    let pair = new Pair<string, string[]>(line, line.Split(','))
                    let scorePair = new Zipper<Pair<string, string[]>, IEnumerable<string>>(pair, pair.elements.Skip(1))
                    select from score in scorePair.scores
                           select Convert.ToInt32(score);

        var arr = pairs.ToList();

        // The column count comes from the first row alone, so the file needs at least one line and
        // later rows need at least as many scores.
        var row = arr[0].Count();
        for (int column = 0; column < row; ++column)
        {
            var result = from r in arr
                         select r.ElementAt(column);
            Console.WriteLine("Exam #{0} ", column + 1);

        }

    }
}
