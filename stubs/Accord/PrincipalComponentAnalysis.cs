// Stand-in for Accord.NET's Accord.Statistics.Analysis.PrincipalComponentAnalysis (a library no
// registry serves here): centres the data, eigen-decomposes its covariance with MathNet.Numerics
// and projects onto the components of largest variance.
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Accord.Statistics.Analysis
{
    public enum PrincipalComponentMethod { Center }

    public class PrincipalComponentAnalysis
    {
        double[] mean;
        double[][] components;
        int numberOfOutputs;

        public PrincipalComponentAnalysis(PrincipalComponentMethod method, bool whiten, int numberOfOutputs)
        {
            Method = method;
            Whiten = whiten;
            this.numberOfOutputs = numberOfOutputs;
        }

        public PrincipalComponentMethod Method { get; set; }

        // Only false is supported: the projections keep the data's units.
        public bool Whiten { get; set; }

        /// <summary>
        /// How many components Transform projects onto; 0 means all of them.
        /// </summary>
        public int NumberOfOutputs
        {
            get { return numberOfOutputs; }
            set { numberOfOutputs = value; }
        }

        /// <summary>
        /// Learns the mean and the components, ordered by variance; returns the components.
        /// </summary>
        public double[][] Learn(double[][] samples)
        {
            int n = samples.Length, d = samples[0].Length;
            mean = Enumerable.Range(0, d).Select(j => samples.Average(s => s[j])).ToArray();
            var X = Matrix<double>.Build.Dense(n, d, (i, j) => samples[i][j] - mean[j]);
            var covariance = X.TransposeThisAndMultiply(X) / (n - 1);
            var evd = covariance.Evd(Symmetricity.Symmetric);
            var order = Enumerable.Range(0, d).OrderByDescending(j => evd.EigenValues[j].Real).ToArray();
            components = order.Select(j => evd.EigenVectors.Column(j).ToArray()).ToArray();
            return components;
        }

        public double[][] Transform(double[][] samples)
        {
            int k = numberOfOutputs == 0 ? components.Length : numberOfOutputs;
            return samples.Select(s => components.Take(k)
                .Select(c => c.Select((v, j) => v * (s[j] - mean[j])).Sum()).ToArray()).ToArray();
        }
    }
}
