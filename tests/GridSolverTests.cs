/*
 * Each test runs the GridSolver executable as a separate process and checks either its captured
 * output or the cluster files it leaves in a folder beside the test assembly. Scores writes three
 * labelled sequences to a temp file and always passes the same options, so tests change only the
 * sequences, the measure and the line ending.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class GridSolverTests
{
    /// <summary>
    /// The solver writes its Clusters folder and TEMP.seq here, and the tests read them after a
    /// run.
    /// </summary>
    static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "SEQUENCE_MODE_CONFIGURATION_120817");

    static string Run(params string[] args)
    {
        var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "GridSolver")) { RedirectStandardOutput = true };
        foreach (var arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        using var process = Process.Start(start);
        // Output is read to the end before waiting, so a full pipe cannot block the child process
        // while the test waits for it to exit.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    static string[] Scores(string first, string second, string third, string measure, string lineEnd = "\n")
    {
        string input = Path.GetTempFileName();
        File.WriteAllText(input, ";s1\t" + first + lineEnd + ";s2\t" + second + lineEnd + ";s3\t" + third);
        string output = Run(input, "-mode", "1", "-clusters", "10", "-similarity", "0.8", "-scores", "1",
            "-measure", measure, "-tolerance", "0.24", "-source", "PDB", "-mean", "1");
        // Splitting on both CR and LF removes CRLF endings. Keeping only lines with commas and
        // sorting them means the assertions ignore every other line and the order of the output.
        return output.Split('\r', '\n').Where(line => line.Contains(',')).OrderBy(line => line).ToArray();
    }

    [Fact]
    public void NoArgumentsIsAnError()
    {
        // The trailing carriage return is expected because Run returns the output without
        // splitting it.
        Assert.Equal("ERROR IN UPPER MAIN\r", Run());
    }

    [Fact]
    public void TooFewArgumentsIsAnError()
    {
        Assert.EndsWith("ERROR IN MAIN\r", Run("input.txt"));
    }

    [Fact]
    public void IdentityScoresEachPointAgainstTheOthers()
    {
        Assert.Equal(new[] { "0,1", "0,3", "0,5", "4,0", "4,2", "4,4" }, Scores("AC", "AC", "AD", "identity"));
        Assert.Equal(new[] { "0,1", "0,3", "0,5", "4,0", "4,2", "4,4" }, Scores("AC", "AC", "AD\r\n", "identity", "\r\n"));
    }

    [Fact]
    public void SubstitutionMatrixCountsSimilarResiduesAsMatches()
    {
        Assert.Equal(new[] { "10,0", "10,1", "10,2", "10,3", "10,4", "10,5" }, Scores("AI", "AI", "AV", "cutoff"));
        Assert.Equal(new[] { "0,1", "0,3", "0,5", "4,0", "4,2", "4,4" }, Scores("AX", "AX", "AV", "cutoff"));
    }

    [Fact]
    public void EachRunReplacesTheClusterFilesOfTheLast()
    {
        Scores("A,C", "AKC", "AKD", "identity");
        string[] clusters = Directory.GetFiles(Path.Combine(Folder, "Clusters"));
        Assert.Equal(7, clusters.Length);
        string first = Assert.Single(clusters, path => Path.GetFileName(path).StartsWith("Cluster[1]3_"));
        Assert.Equal(new[] { "2", "0.6666666666666666" }, File.ReadAllLines(first));
        Assert.Contains("Setting Mode = 1", File.ReadAllText(Path.Combine(Folder, "TEMP.seq")));

        Scores("AC", "AC", "AD", "identity");
        // A run that left seven files is followed by one that leaves four, which shows the earlier
        // cluster files were removed.
        Assert.Equal(4, Directory.GetFiles(Path.Combine(Folder, "Clusters")).Length);
    }
}
