// Stand-in for Accord.NET's Accord.Math.Matrix (a library no registry serves here): the few matrix
// helpers the plug-in calls, as static and as extension calls.
namespace Accord.Math
{
    public static class Matrix
    {
        public static T[,] Create<T>(int rows, int columns, T value)
        {
            var matrix = new T[rows, columns];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < columns; j++) matrix[i, j] = value;
            return matrix;
        }

        public static int Rows<T>(this T[,] matrix) => matrix.GetLength(0);

        public static int Columns<T>(this T[,] matrix) => matrix.GetLength(1);
    }
}
