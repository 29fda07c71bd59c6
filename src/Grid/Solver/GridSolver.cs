/*
 * The program reads a text file of sequence lines and compares every character with the same
 * column in every other line. It scores each row of a numeric table by its summed Distance to all
 * other rows, groups the rows into a limited number of clusters, and writes each cluster's column
 * averages to its own file. Main turns the even-indexed arguments into static fields and resets
 * the output folder. When the argument at index 14 is "PDB", it runs ReadInput, BuildMatches,
 * ComputeScores and WriteClusters in that order, and these steps pass data to each other only
 * through the static fields. Any exception in this chain is caught in Main, which reports it and
 * sets exit code 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace Grid.Solver
{
    partial class GridSolver
    {
        /// <summary>
        /// Output directory beside the running executable; Main deletes and recreates it on every
        /// run, so results from a previous run are lost.
        /// </summary>
        static string outputFolder;
        /// <summary>
        /// One entry per non-empty input line after ReadInput's cleanup; every line is read up to
        /// the length of the first line, so a shorter line makes Substring throw.
        /// </summary>
        static string[] sequences;
        /// <summary>
        /// Character count of the first sequence; it is the column count of matches and values and
        /// the width of each row that Distance walks.
        /// </summary>
        static int length = 0;

        /// <summary>
        /// Score table indexed by positions in residues, with row r and column c giving the score
        /// of residue r against residue c; CompareColumns reads it only in cutoff mode.
        /// </summary>
        static double[,] substitutionMatrix;
        /// <summary>
        /// Residue symbols whose positions index substitutionMatrix; the symbol at index 20 has no
        /// row in the matrix, so CompareColumns handles it as unknown.
        /// </summary>
        static string[] residues;

        /// <summary>
        /// Has length times sequenceCount rows of length columns; Distance, ComputeScores and
        /// WriteClusters address it by row number.
        /// </summary>
        static double[,] values;

        /// <summary>
        /// For each sequence and column: 1 for a match, 0 for a mismatch and -1 where no comparison
        /// is made; each call to CompareColumns rewrites every entry.
        /// </summary>
        static int[,] matches;

        static int sequenceCount = 0;
        /// <summary>
        /// Row count of values, used as the denominator of the progress percentage in
        /// ComputeScores.
        /// </summary>
        static double total = 1;
        /// <summary>
        /// Zero-based index of the sequence whose "," columns WriteClusters skips when it writes
        /// averages.
        /// </summary>
        static int mode = 0;
        /// <summary>
        /// WriteClusters starts a new cluster when a row's Distance from the current cluster's
        /// first row is below this value.
        /// </summary>
        static double similarity = 0.8;
        /// <summary>
        /// Distance counts a column only when the smaller of the two values, or the gap between
        /// them, is above this value.
        /// </summary>
        static double meanThreshold = 1;
        /// <summary>
        /// After Main's flip, 0 means the sorted scores are printed once clustering ends.
        /// </summary>
        static int duplicates = 1;
        static int modeCount = 10;
        /// <summary>
        /// In cutoff mode, a matrix score strictly above this value counts as a match.
        /// </summary>
        static double tolerance = .24;



        /// <summary>
        /// Set by CheckSequence for an out-of-range index; when set, Main skips scoring and
        /// clustering.
        /// </summary>
        static bool hasError = false;
        static bool useCutoff = true;
        static double baseline = 0;

        static string[] columns;
        /// <summary>
        /// Holds, for each row of values, the sum of its Distance to every other row; WriteClusters
        /// sorts it into descending order.
        /// </summary>
        static double[] scores;
        /// <summary>
        /// Starts as 0, 1, 2 and so on, then is reordered together with scores so that each score
        /// keeps its original row number.
        /// </summary>
        static int[] indices;
        
        static void Main(string[] args)
        {
            int minimum = 0;
            int count = args.Length;

            // With no arguments only an error line is printed; otherwise arguments up to index 16
            // must exist, and a missing one throws IndexOutOfRangeException, which is caught
            // below.
            if (count > minimum)
            {
                try
                {
                    hasError = false;
                    LoadSubstitutionMatrix();

                    outputFolder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + @"/SEQUENCE_MODE_CONFIGURATION_120817";

                    // Directory.Delete with true removes the folder and its contents, so the run
                    // starts with an empty folder.
                    bool exists = Directory.Exists(outputFolder);
                    if (exists == true)
                    {
                        Directory.Delete(outputFolder, true);
                        Directory.CreateDirectory(outputFolder);
                    }
                    else
                    {
                        Directory.CreateDirectory(outputFolder);

                    }



                    Console.WriteLine("Opening \r");
                    Console.WriteLine("Opening \r");
                    Console.WriteLine("Opening \r");
                    Console.WriteLine("Opening \r");
                    Console.WriteLine("Opening \r");
                    Console.WriteLine("Opening \r");
                    Console.WriteLine("Opening \r");
                    Console.WriteLine("Opening \r");

                    // Collects a copy of the console log; it is saved to TEMP.seq only when the
                    // PDB branch runs.
                    string settings = "";
                    // args[0] is printed under this label and is also the input file path passed
                    // to ReadInput; only even-indexed arguments are read.
                    Console.WriteLine("Setting Folder Half Window = " + args[0]);
                    settings += "Setting Folder Half Window = " + args[0] + "\n";
                    // Made zero-based so it can index sequences directly: an argument of 1 selects
                    // sequences[0].
                    mode = Convert.ToInt32(args[2]) - 1;
                    Console.WriteLine("Setting Mode = " + args[2]);
                    settings += "Setting Mode = " + args[2] + "\n";
                    modeCount = Convert.ToInt32(args[4]);
                    Console.WriteLine("Setting Number Modes = " + args[4]);
                    settings += "Setting Number Modes = " + args[4] + "\n";
                    similarity = Convert.ToDouble(args[6]);
                    Console.WriteLine("Setting Similarity = " + Convert.ToDouble(args[6]).ToString("0.#####"));
                    settings += "Setting Similarity = " + Convert.ToDouble(args[6]).ToString("0.#####") + "\n";
                    duplicates = Convert.ToInt32(args[8]);
                    // An args[8] of 1 gives 0 here, which turns on the score dump after
                    // clustering; an args[8] of 0 gives 1 and turns it off.
                    duplicates = 1 - duplicates; //flip
                    Console.WriteLine("Duplicates = " + args[8]);
                    settings += "Setting Similarity Method = " + args[8] + "\n";



                    // Any argument containing "cutoff", in any letter case, selects matrix
                    // comparison; the tolerance at index 12 is read only in that case.
                    if (args[10].ToLower().Contains("cutoff"))
                    {
                        useCutoff = true;
                        Console.WriteLine("Using selected measurement\r");
                        settings += "Using selected measurement\r";

                        tolerance = Convert.ToDouble(args[12]);
                        Console.WriteLine("Setting Difference Tolerance To Retain Sets = " + args[12]);
                        settings += "Setting Difference Tolerance To Retain Sets = " + args[12] + "\n";
                    }
                    else
                    {
                        useCutoff = false;
                        Console.WriteLine("Using Mean\r");
                        settings += "Using Mean\r";
                    }

                 



                    meanThreshold = Convert.ToDouble(args[16]);
                    Console.WriteLine("Setting Mean = " + args[16] + "\r");
                    settings += "Setting Mean = " + args[16] + "\tFolder Name =";




                    // Exact, case-sensitive match; any other value skips all processing and
                    // TEMP.seq, although the output folder has already been recreated.
                    if (args[14] == "PDB")
                    {
                        Directory.CreateDirectory(outputFolder + @"/Clusters");
                        ReadInput(args[0]);
                        BuildMatches();

                        if (hasError == false)
                        {
                            ComputeScores();
                            WriteClusters();

                            if (duplicates == 0)
                            {
                                // Runs after WriteClusters has sorted the arrays, so lines come
                                // out in descending score order, each with its original row
                                // number.
                                for (int position = 0; position < scores.Length; position++)
                                {
                                    Console.Write(scores[position] + "," + indices[position] + "\r");
                                }
                            }

                        }


                        Console.WriteLine("" + args[2] + "\r");
                        File.WriteAllText(outputFolder + @"/TEMP.seq", settings);


                    }
                }
                catch (Exception exception)
                {

                    Console.Write("ERROR IN MAIN" + "\r");
                    // Only the exception message is written, without a stack trace.
                    Console.Error.WriteLine(exception.Message);
                    Environment.ExitCode = 1;
                }
            }
            else
            {
                Console.Write("ERROR IN UPPER MAIN" + "\r");
            }


        }




        /// <summary>
        /// Fills residues and builds the matrix from one hard-coded, space-separated string per
        /// row. Each string must yield at least 20 numbers, or the indexing or the conversion
        /// throws. The call must happen before BuildMatches runs in cutoff mode.
        /// </summary>
        static void LoadSubstitutionMatrix()
        {
            string residueText;

            residueText = "A R N D C Q E G H I L K M F P S T W Y V X";
            residues = residueText.Split(' ');

            substitutionMatrix = new double[20, 20];

            string row0;
            string[] arr;

            row0 = "4 0 -2 -2 0 -1 -1 0 -2 -1 -1 -1 -1 -2 -1 1 0 -3 -2 0";
            arr = row0.Split(' '); ;
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[0, col] = Convert.ToDouble(arr[col]);
            }

            string row1;

            row1 = "0 9 -3 -4 -2 -3 -3 -1 -3 -1 -1 -3 -3 -3 -3 -1 -1 -1 -2 0";
            arr = row1.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[1, col] = Convert.ToDouble(arr[col]);
            }

            string row2;

            row2 = "-2 -3 8 1 -3 0 0 -1 0 -3 -3 0 -2 -3 -2 1 0 -4 -2 -3";
            arr = row2.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[2, col] = Convert.ToDouble(arr[col]);
            }

            string row3;

            row3 = "-2 -4 1 7 -3 0 2 -1 -1 -3 -4 -1 -3 -4 -2 0 -1 -4 -3 -3";
            arr = row3.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[3, col] = Convert.ToDouble(arr[col]);
            }

            string row4;

            row4 = "0 -2 -3 -3 9 -3 -4 -3 -3 -1 -1 -3 -1 -2 -3 -1 -1 -2 -2 -1";
            arr = row4.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[4, col] = Convert.ToDouble(arr[col]);
            }

            string row5;

            row5 = "-1 -3 0 0 -3 5 2 -2 0 -3 -2 1 0 -3 -1 0 -1 -2 -1 -2";
            arr = row5.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[5, col] = Convert.ToDouble(arr[col]);
            }

            string row6;

            row6 = "-1 -3 0 2 -4 2 5 -2 0 -3 -3 1 -2 -3 -1 0 -1 -3 -2 -2";
            arr = row6.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[6, col] = Convert.ToDouble(arr[col]);
            }

            string row7;

            row7 = "0 -1 -1 -1 -3 -2 -2 6 -2 -4 -4 -2 -3 -3 -2 0 -2 -2 -3 -3";
            arr = row7.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[7, col] = Convert.ToDouble(arr[col]);
            }

            string row8;

            row8 = "-2 -3 0 -1 -3 0 0 -2 8 -3 -3 -1 -2 -1 -2 -1 -2 -2 2 -3";
            arr = row8.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[8, col] = Convert.ToDouble(arr[col]);
            }

            string row9;

            row9 = "-1 -3 -3 -3 -1 -3 -3 -4 -3 4 2 -3 1 0 -3 -2 -1 -3 -1 3";
            arr = row9.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[9, col] = Convert.ToDouble(arr[col]);
            }

            string row10;

            row10 = "-1 -1 -3 -4 -1 -2 -3 -4 -3 2 4 -2 2 0 -3 -2 -1 -2 -1 1";
            arr = row10.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[10, col] = Convert.ToDouble(arr[col]);
            }

            string row11;

            row11 = "-1 -3 0 -1 -3 1 1 -2 -1 -3 -2 5 -1 -3 -1 0 -1 -3 -2 -2";
            arr = row11.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[11, col] = Convert.ToDouble(arr[col]);
            }

            string row12;

            row12 = "-1 -3 -2 -3 -1 0 -2 -3 -2 1 2 -1 5 0 -2 -1 -1 -1 -1 1";
            arr = row12.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[12, col] = Convert.ToDouble(arr[col]);
            }

            string row13;

            row13 = "-2 -3 -3 -3 -2 -3 -3 -3 -1 0 0 -3 0 6 -4 -2 -2 1 3 -1";
            arr = row13.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[13, col] = Convert.ToDouble(arr[col]);
            }

            string row14;

            row14 = "-1 -2 -2 -2 -3 -1 -1 -2 -2 -3 -3 -1 -2 -4 7 -1 -1 -4 -3 -2";
            arr = row14.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[14, col] = Convert.ToDouble(arr[col]);
            }

            string row15;

            row15 = "1 -1 1 0 -1 0 0 0 -1 -2 -2 0 -1 -2 -1 4 1 -3 -2 -2";
            arr = row15.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[15, col] = Convert.ToDouble(arr[col]);
            }

            string row16;

            row16 = "0 -1 0 -1 -1 -1 -1 -2 -2 -1 -1 -1 -1 -2 -1 1 5 -2 -2 0";
            arr = row16.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[16, col] = Convert.ToDouble(arr[col]);
            }

            string row17;

            row17 = "-3 -3 -4 -4 -2 -2 -3 -2 -2 -3 -2 -3 -1 1 -4 -3 -2 11 2 -3";
            arr = row17.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[17, col] = Convert.ToDouble(arr[col]);
            }

            string row18;

            row18 = "-2 -2 -2 -3 -2 -1 -2 -3 2 -1 -1 -2 -1 3 -3 -2 -2 2 7 -1";
            arr = row18.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[18, col] = Convert.ToDouble(arr[col]);
            }

            string row19;

            row19 = "0 -1 -3 -3 -1 -2 -2 -3 -3 3 1 -2 1 -1 -2 -2 0 -3 -1 4";
            arr = row19.Split(' ');
            for (int col = 0; col < 20; col++)
            {
                substitutionMatrix[19, col] = Convert.ToDouble(arr[col]);
            }
        }



        /// <summary>
        /// Takes the rows in descending score order and starts a new cluster whenever a row's
        /// Distance from the current cluster's first row falls below similarity, so each cluster is
        /// a consecutive run of the sorted rows. It then writes one file per cluster holding the
        /// per-column average of its members' values. ComputeScores must run first, because it
        /// creates scores and indices.
        /// </summary>
        static void WriteClusters()
        {
            // Array.Sort reorders indices in step with scores, and reversing both arrays keeps the
            // pairs aligned, so the highest score comes first.
            Array.Sort(scores, indices);
            Array.Reverse(scores);
            Array.Reverse(indices);

            int clusterCount = 0;
            int start = 0;
            double[] firstMembers = new double[100000];
            int[] sizes = new int[100000];

            // Example with similarity 0.8 and sorted indices [7,3,9,1]: Distance(7,3)=0.9 keeps
            // row 3 with row 7, and Distance(7,9)=0.5 closes cluster {7,3} with size 2 and makes
            // row 9 the new first row; the remaining run {9,1} is added after the loop.
            for (int position = 0; position < scores.Length; position++)
            {
                if (start != position)
                {
                    int first = indices[start];
                    int current = indices[position];

                    double distance = Distance(first, current);

                    if (distance < similarity)
                    {
                        firstMembers[clusterCount] = first;

                        sizes[clusterCount] = position - start;
                        start = position;
                        clusterCount++;
                    }

                }

                // Once modeCount clusters are closed, the rows after the last closed cluster go
                // into no cluster.
                if (clusterCount == modeCount)
                {
                    break;
                }
            }

            // Adds the still-open run, from start to the end, as the last cluster, but only while
            // fewer than modeCount clusters exist.
            if (clusterCount < modeCount)
            {
                firstMembers[clusterCount] = indices[start];
                sizes[clusterCount] = scores.Length - start;
                clusterCount++;
            }

            int offset = 0;
            double sum = 0;
            int cluster = 0;
            // Clusters are consecutive runs, so offset, the start of the current cluster in the
            // sorted indices, only needs to move forward by each cluster's size.
            for (int index = 0; index < clusterCount; index++)
            {
                string averages = "";
                for (int col = 0; col < length; col++)
                {

                    // Columns where the mode sequence has "," are left out, so each file has one
                    // line per other column of that sequence.
                    if (sequences[mode].Substring(col, 1) != ",")
                    {
                        sum = 0;
                        for (int member = 0; member < sizes[cluster]; member++)
                        {
                            sum += values[indices[offset + member], col];
                        }

                        // Every cluster has at least one member, because start always stays below
                        // the row count, so this divisor is not zero.
                        averages += Convert.ToString(sum / sizes[cluster]) + "\r";

                    }

                }

                // The file name holds the one-based cluster number, the cluster size and a
                // formatted score of its first member; CR, tab and LF are all turned into LF
                // before writing.
                File.WriteAllText(outputFolder + @"/Clusters/Cluster[" + (cluster + 1) + "]" + sizes[cluster] + "_" + scores[offset].ToString("1") + StringDecoder.Decode("*ŷɺ͵"), Regex.Replace(averages, @"(\r|\t|\n)", "\n"));
                offset += sizes[cluster];
                cluster++;
            }
        }

        /// <summary>
        /// Gives each row of values the sum of its Distance to every other row, so a row close to
        /// many others scores high. The cost grows with the square of the row count times length.
        /// ReadInput must run first, because it sets length and sequenceCount.
        /// </summary>
        static void ComputeScores()
        {

            int counter = 0;

            scores = new double[length * sequenceCount];
            indices = new int[length * sequenceCount];

            double score = 0;
            for (int first = 0; first < length * sequenceCount; first++)
            {
                score = 0;
                for (int second = 0; second < length * sequenceCount; second++)
                {
                    // A row's distance to itself is left out of its own score.
                    if (first != second)
                    {
                        score += Distance(first, second);
                    }
                }

                scores[first] = score;
                indices[first] = first;

                counter++;
                // Progress is printed every 100 rows: with a total of 400, the line after row 199
                // shows 50.
                if ((counter % 100) == 0)
                {
                    Console.Write((Convert.ToDouble(first + 1) / Convert.ToDouble(total) * 100).ToString("0.#####") + "\r");

                    counter = 0;
                }
            }
        }




        /// <summary>
        /// Averages the smaller of the two values over the columns that pass the threshold test,
        /// and returns 0 when that total is below 1.5 or when the first row's values sum to less
        /// than 1.1. Only the first row's sum is tested, so swapping the arguments can change the
        /// result. Example with meanThreshold 1, first row [3,0,2] and second row [2,5,0.5]: the
        /// columns add 2, 0 and 0.5 over 3 counted columns, giving 2.5/3 ≈ 0.83.
        /// </summary>
        static double Distance(int first, int second)
        {



            double sum = 0.0;
            double count = 0.0;


            double firstValue = 0;
            double secondValue = 0;

            double difference = 0;
            double smaller = 0;

            double firstSum = 0;

            for (int col = 0; col < length; col++)
            {
                firstValue = values[first, col];
                secondValue = values[second, col];

                firstSum += firstValue;

                if (firstValue < secondValue)
                {
                    smaller = firstValue;
                    difference = secondValue - firstValue;
                }
                else
                {
                    smaller = secondValue;
                    difference = firstValue - secondValue;
                }

                // Both branches add smaller; the second lets a large gap count a column even when
                // the smaller value is low, so 0 against 5 adds 0 and still raises count.
                if (smaller > meanThreshold)
                {
                    sum += smaller;
                    count++;
                }
                else if (difference > meanThreshold)
                {
                    sum += smaller;
                    count++;
                }

            }


            // When no column qualifies, sum is still 0, so this only turns 0/0 into a result of 0.
            if (count == 0)
            {
                count = 1;
            }

            // Small totals, and first rows with little content, both give a distance of 0.
            if (sum < 1.5)
            {
                sum = 0;
            }

            if (firstSum < 1.1)
            {
                sum = 0;
            }

            return sum / count;
        }


        /// <summary>
        /// Compares each sequence with all the others through CheckSequence and then calls
        /// FillValues with that row as both arguments. Each comparison overwrites the whole matches
        /// table, so the row's results must be used before the next row is compared. Progress is
        /// printed as a percentage of the sequences done.
        /// </summary>
        static void BuildMatches()
        {

            for (int row = 0; row < sequenceCount; row++)
            {
                CheckSequence(row);

                // This loop never clears hasError, so once it is set every later row also skips
                // FillValues.
                if (hasError == true)
                {
                    continue;
                }

                FillValues(row, row);


                Console.Write((Convert.ToDouble(row + 1) / Convert.ToDouble(sequenceCount) * 100).ToString("0.#####") + "\r");

            }

            string os = "";
            Console.Write(os);

        }


        /// <summary>
        /// Loads the input file into sequences and sizes every table from the first line's length;
        /// an empty file makes sequences[0] throw, which Main catches.
        /// </summary>
        static void ReadInput(string path)
        {
            string text = File.ReadAllText(path);








            // Deletes each ";" up to and including the next tab, provided no CR or tab lies
            // between them, so "AC;x\tRN" becomes "ACRN"; every space is removed after that.
            text = Regex.Replace(text, @";([^\t\r]*?)\t", "");
            text = Regex.Replace(text, @" ", "");

            // Works for both "\r\n" and "\n" line ends; blank lines are dropped, so they are not
            // counted as sequences.
            sequences = text.Replace("\r", "").Split('\n', StringSplitOptions.RemoveEmptyEntries);


            sequenceCount = sequences.Length;

            length = sequences[0].Length;



            total = length * sequenceCount;

            matches = new int[sequenceCount, length];



            // One row per pair of sequence and column: 3 sequences of length 4 give 12 rows of 4
            // values each.
            values = new double[length * sequenceCount, length];


            columns = new string[length];


        }






        /// <summary>
        /// Accepts only indices from 0 to sequences.Length minus 1; any other index prints ERROR
        /// and sets hasError instead of running the comparison.
        /// </summary>
        static void CheckSequence(int index)
        {
            int current = index;
            int lowest = -1;

            if (current > lowest)
            {
                if (index < sequences.Length)
                {
                    CompareColumns(index);
                }
                else
                {
                    Console.Write("ERROR");
                    hasError = true;

                }
            }
            else
            {
                Console.Write("ERROR");
                hasError = true;
            }
        }





        /// <summary>
        /// For each column, compares the indexed sequence's character with the same column of every
        /// sequence and stores the outcome in matches[other, col]. The indexed sequence's own row
        /// gets -1 in every column. Every entry is overwritten on each call, so matches holds only
        /// the latest index's results.
        /// </summary>
        static void CompareColumns(int index)
        {
            int result = -1;

            for (int col = 0; col < sequences[0].Length; col++)
            {
                string own = sequences[index].Substring(col, 1);

                for (int other = 0; other < sequences.Length; other++)
                {
                    result = -1;

                    if (index != other)
                    {
                        string theirs = sequences[other].Substring(col, 1);

                        // A "," on either side means the pair is not compared, so the entry stays
                        // -1.
                        if (own == ",")
                        {

                            result = -1;

                        }
                        else if (theirs == ",")
                        {

                            result = -1;

                        }
                        else
                        {
                            if (useCutoff == true)
                            {
                                int firstResidue = Array.IndexOf(residues, own);
                                int secondResidue = Array.IndexOf(residues, theirs);
                                double d = double.MinValue;
                                // A character that is not among the first 20 residues gets an
                                // IndexOf of -1 or 20, so d stays at MinValue and the pair counts
                                // as a mismatch for any finite tolerance.
                                if (firstResidue >= 0 && firstResidue < 20 && secondResidue >= 0 && secondResidue < 20)
                                {
                                    d = substitutionMatrix[firstResidue, secondResidue];
                                }
                                // With tolerance 0.24, a matrix score of 1 counts as a match,
                                // while a score of 0 or below does not.
                                if (d > tolerance)
                                {
                                    result = 1;
                                }
                                else
                                {
                                    result = 0;
                                }
                            }
                            else
                            {
                                // Without cutoff, only identical characters match, and the
                                // comparison is case-sensitive.
                                if (own == theirs)
                                {
                                    result = 1;
                                }
                                else
                                {
                                    result = 0;
                                }
                            }
                        }
                    }

                    matches[other, col] = result;


                }


            }


        }


    }
}
