using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using MathWorks.MATLAB.NET.Arrays;
using MathWorks.MATLAB.NET.Utility;

namespace BraroMex.JY.StatisticsMatlab
{
    /// <summary>
    /// The Statistics class provides a CLS compliant interface to the M-functions
    /// CapabilityCalculation and CapabilityCalculationByRow.
    /// </summary>
    public class Statistics : IDisposable
    {
        /// <summary>
        /// The static constructor instantiates and initializes the MATLAB Compiler Runtime
        /// instance.
        /// </summary>
        static Statistics()
        {
            if (MWMCR.MCRAppInitialized)
            {
                try
                {
                    Assembly assembly= Assembly.GetExecutingAssembly();

                    string ctfFilePath= assembly.Location;

                    // Strips the file name to get the folder, e.g. "dir/sub/Statistics.dll"
                    // becomes "dir/sub", with the platform's own separator.
                    int lastDelimeter= ctfFilePath.LastIndexOf(Path.DirectorySeparatorChar);

                    ctfFilePath= ctfFilePath.Remove(lastDelimeter, (ctfFilePath.Length - lastDelimeter));

                    // Initialize MCR
                    string ctfFileName = @"StatisticsMatlab.ctf";

                    Stream embeddedCtfStream = null;

                    String[] resourceStrings = assembly.GetManifestResourceNames();

                    foreach (String name in resourceStrings)
                    {
                        // Resource names carry a namespace prefix, so this matches by substring.
                        // The first match wins, and if nothing matches the stream stays null.
                        if (name.Contains(ctfFileName))
                        {
                            embeddedCtfStream = assembly.GetManifestResourceStream(name);

                            break;
                        }
                    }

                    // The runtime instance is static, so it is created once per app domain and
                    // shared by every Statistics object.
                    mcr= new MWMCR("",
                                   ctfFilePath, embeddedCtfStream, true);
                }
                catch (Exception ex)
                {
                    // The failure is stored rather than thrown, so the type initializer still
                    // completes and each constructor can rethrow the cause, instead of every later
                    // use raising TypeInitializationException.
                    ex_ = new System.Exception("MWArray assembly failed to be initialized", ex);
                }
            }
            else
            {
                // Recorded when the application-level runtime is not initialized; mcr stays null
                // and every constructor throws this.
                ex_ = new System.ApplicationException("MWArray assembly could not be initialized");
            }
        }
        
        /// <summary>
        /// Constructs a new instance; throws if the runtime failed to initialize.
        /// </summary>
        public Statistics()
        {
            if (ex_ != null)
            {
                // Every instance throws the same stored exception object, so construction fails
                // consistently after a failed start-up.
                throw ex_;
            }
        }
        
        /// <summary>
        /// Destructor frees unmanaged resources only, but does not dispose
        /// (free) the resources marked with MWMCRReference.
        /// </summary>
        ~Statistics()
        {
            Dispose(false);
        }

        /// <summary>
        /// Frees the MWMCRReference marked resources, in additon to unmanaged resources.
        /// It is called by the user.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Disposal has already run, so the finalizer is skipped.
            System.GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Frees the managed resources, in additon to unmanaged resources when disposing==true.
        /// Frees only unmanaged resources when called from the Garbage Collector - i.e. when disposing==false.
        /// </summary>
        /// <param name="disposing">
        /// If disposing equals true, managed and unmanaged resources are disposed (called by user).
        /// If disposing equals false, only unmanaged resource are disposed (called by garbage collector).
        /// </param>
        protected virtual void Dispose(Boolean disposing)
        {
            // Only the flag is set. The shared static mcr is not released here, so disposing one
            // instance leaves the others usable.
            if (!this.disposed)
            {
                this.disposed= true;
            }
        }
        
        #region M-functions
        
        public MWArray CapabilityCalculation()
        {
            return mcr.EvaluateFunction("CapabilityCalculation");
        }

        public MWArray CapabilityCalculation(MWArray data)
        {
            return mcr.EvaluateFunction("CapabilityCalculation", data);
        }

        /// <summary>
        /// The limits are optional trailing inputs; omitting highLimit checks only the lower limit.
        /// </summary>
        public MWArray CapabilityCalculation(MWArray data, MWArray lowLimit)
        {
            return mcr.EvaluateFunction("CapabilityCalculation", data, lowLimit);
        }

        public MWArray CapabilityCalculation(MWArray data, MWArray lowLimit, MWArray highLimit)
        {
            return mcr.EvaluateFunction("CapabilityCalculation", data, lowLimit, highLimit);
        }
        
        /// <summary>
        /// Asks the M-function for numArgsOut results and returns them in that order.
        /// </summary>
        public MWArray[] CapabilityCalculation(int numArgsOut)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculation");
        }

        public MWArray[] CapabilityCalculation(int numArgsOut, MWArray data)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculation", data);
        }

        public MWArray[] CapabilityCalculation(int numArgsOut, MWArray data, MWArray lowLimit)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculation", data, lowLimit);
        }

        public MWArray[] CapabilityCalculation(int numArgsOut, MWArray data, MWArray lowLimit, MWArray highLimit)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculation", data, lowLimit, highLimit);
        }
        
        /// <summary>
        /// Low-level form: inputs come from argsIn and results are written into argsOut by
        /// reference.
        /// </summary>
        public void CapabilityCalculation(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
        {
            mcr.EvaluateFunction("CapabilityCalculation", numArgsOut, ref argsOut, argsIn);
        }
        
        public MWArray CapabilityCalculationByRow()
        {
            return mcr.EvaluateFunction("CapabilityCalculationByRow");
        }

        public MWArray CapabilityCalculationByRow(MWArray data)
        {
            return mcr.EvaluateFunction("CapabilityCalculationByRow", data);
        }

        public MWArray CapabilityCalculationByRow(MWArray data, MWArray lowLimit)
        {
            return mcr.EvaluateFunction("CapabilityCalculationByRow", data, lowLimit);
        }

        public MWArray CapabilityCalculationByRow(MWArray data, MWArray lowLimit, MWArray highLimit)
        {
            return mcr.EvaluateFunction("CapabilityCalculationByRow", data, lowLimit, highLimit);
        }
        
        public MWArray[] CapabilityCalculationByRow(int numArgsOut)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculationByRow");
        }

        public MWArray[] CapabilityCalculationByRow(int numArgsOut, MWArray data)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculationByRow", data);
        }

        public MWArray[] CapabilityCalculationByRow(int numArgsOut, MWArray data, MWArray lowLimit)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculationByRow", data, lowLimit);
        }

        public MWArray[] CapabilityCalculationByRow(int numArgsOut, MWArray data, MWArray lowLimit, MWArray highLimit)
        {
            return mcr.EvaluateFunction(numArgsOut, "CapabilityCalculationByRow", data, lowLimit, highLimit);
        }
        
        public void CapabilityCalculationByRow(int numArgsOut, ref MWArray[] argsOut, MWArray[] argsIn)
        {
            mcr.EvaluateFunction("CapabilityCalculationByRow", numArgsOut, ref argsOut, argsIn);
        }
        
        /// <summary>
        /// Blocks until all figure windows opened by the M-functions have been closed.
        /// </summary>
        public void WaitForFiguresToDie()
        {
            // This only returns after all figure windows are closed, so a caller that opens
            // figures stays blocked until then.
            mcr.WaitForFiguresToDie();
        }
        #endregion
        
        #region Private Data Members
        private bool disposed;
        private static MWMCR mcr= null;
        private static Exception ex_ = null;
        #endregion
    }
}
