/*
 * Counts, for every pair of columns, how many sequences other than the one at index match in both
 * columns, and writes the counts into the shared values table.
 */
namespace Grid.Solver
{
    partial class GridSolver
    {
        static void FillValues(int index, int row)
        {
            for (int first = 0; first < length; first++)
            {
                for (int second = 0; second < length; second++)
                {
                    int count = 0;
                    for (int other = 0; other < sequenceCount; other++)
                    {
                        if (other != index && matches[other, first] == 1 && matches[other, second] == 1)
                        {
                            count++;
                        }
                    }

                    // Each row owns a block of length rows, so row 2, length 4, first 1 writes to
                    // row 9.
                    values[row * length + first, second] = count;
                }
            }
        }
    }
}
