// Stand-in for the MATLAB Runtime: it unpacks the component's CTF (a zip of M-files) and runs
// each M-function call in GNU Octave's octave-cli. It computes nothing itself.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using MathWorks.MATLAB.NET.Arrays;

namespace MathWorks.MATLAB.NET.Utility
{
    /// <summary>
    /// One runtime instance serving the M-functions of one CTF.
    /// </summary>
    public class MWMCR
    {
        // Octave reads the inputs, calls the function for the results asked for and writes them.
        // Each array crosses as rows, columns and column-major values, all binary doubles, so
        // values pass exactly, Inf and NaN included.
        private const string Script =
            "f=fopen('{0}.in');a=cell(1,fread(f,1,'double'));" +
            "for i=1:numel(a),a{{i}}=fread(f,fread(f,[1 2],'double'),'double');end;fclose(f);" +
            "r=cell(1,{2});[r{{:}}]={1}(a{{:}});f=fopen('{0}.out','w');" +
            "for i=1:{2},fwrite(f,[size(r{{i}}) r{{i}}(:)'],'double');end;fclose(f);";

        private readonly string folder;

        /// <summary>
        /// The application-level runtime needs no start here, so it is always ready.
        /// </summary>
        public static bool MCRAppInitialized
        {
            get { return true; }
        }

        /// <summary>
        /// Unpacks the CTF stream into a new temporary folder; a null stream throws.
        /// </summary>
        public MWMCR(string componentId, string ctfPath, Stream ctfStream, bool isLibrary)
        {
            using (ZipArchive ctf = new ZipArchive(ctfStream))
            {
                folder = Directory.CreateTempSubdirectory("StatisticsMatlab").FullName;
                ctf.ExtractToDirectory(folder);
            }
        }

        public MWArray EvaluateFunction(string functionName, params MWArray[] argsIn)
        {
            return EvaluateFunction(1, functionName, argsIn)[0];
        }

        public void EvaluateFunction(string functionName, int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
        {
            argsOut = EvaluateFunction(numArgsOut, functionName, argsIn);
        }

        /// <summary>
        /// Calls the M-function for numArgsOut results and returns them in order. An error in
        /// Octave throws an Exception with Octave's message.
        /// </summary>
        public MWArray[] EvaluateFunction(int numArgsOut, string functionName, params MWArray[] argsIn)
        {
            // Each call has its own files, so calls from several threads do not mix.
            string call = Path.Combine(folder, Guid.NewGuid().ToString("N"));
            try
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(call + ".in")))
                {
                    writer.Write((double)argsIn.Length);
                    foreach (MWArray arg in argsIn)
                    {
                        writer.Write((double)arg.values.GetLength(0));
                        writer.Write((double)arg.values.GetLength(1));
                        for (int column = 0; column < arg.values.GetLength(1); column++)
                        {
                            for (int row = 0; row < arg.values.GetLength(0); row++)
                            {
                                writer.Write(arg.values[row, column]);
                            }
                        }
                    }
                }

                RunOctave(string.Format(Script, Path.GetFileName(call), functionName, numArgsOut));

                MWArray[] argsOut = new MWArray[numArgsOut];
                using (BinaryReader reader = new BinaryReader(File.OpenRead(call + ".out")))
                {
                    for (int i = 0; i < numArgsOut; i++)
                    {
                        double[,] values = new double[(int)reader.ReadDouble(), (int)reader.ReadDouble()];
                        for (int column = 0; column < values.GetLength(1); column++)
                        {
                            for (int row = 0; row < values.GetLength(0); row++)
                            {
                                values[row, column] = reader.ReadDouble();
                            }
                        }
                        argsOut[i] = new MWNumericArray(values);
                    }
                }
                return argsOut;
            }
            finally
            {
                File.Delete(call + ".in");
                File.Delete(call + ".out");
            }
        }

        /// <summary>
        /// Returns at once: Octave runs each call with no display, so no figure window is ever
        /// left open.
        /// </summary>
        public void WaitForFiguresToDie()
        {
        }

        private void RunOctave(string script)
        {
            ProcessStartInfo start = new ProcessStartInfo("octave-cli")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add("--quiet");
            start.ArgumentList.Add("--no-init-file");
            start.ArgumentList.Add("--eval");
            start.ArgumentList.Add(script);

            using (Process octave = Process.Start(start))
            {
                // Both streams are drained at once, so a full pipe cannot stall Octave.
                Task<string> error = octave.StandardError.ReadToEndAsync();
                octave.StandardOutput.ReadToEnd();
                octave.WaitForExit();
                if (octave.ExitCode != 0)
                {
                    string firstLine = error.Result.Split('\n')[0];
                    throw new Exception(firstLine.StartsWith("error: ") ? firstLine.Substring(7) : firstLine);
                }
            }
        }
    }
}
