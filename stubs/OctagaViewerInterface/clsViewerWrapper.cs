// Stand-in for the Octaga viewer converter (renderer, not rebuilt): clsViewerWrapper turns a model
// of the EDM stand-in into a "viewer model" file. It cannot render; the file it writes lists the
// model's products (GlobalId and entity type, one per line), which is what the viewer form
// stand-in reads. Events are raised when the work is done, on the calling thread.
using System;
using System.Collections.Generic;
using System.IO;
using edmiNET.edmiCOM;

namespace OctagaViewerInterface
{
    public delegate void ConversionFinishedHandler(bool success);

    public delegate void ViewerWorkFinishedHandler(object wrapper);

    public class clsViewerWrapper
    {
        public enum WireFrame
        {
            WithoutWireFrame,
            GenerateWireFrame,
            GenerateFullData
        }

        public RemoteQuery CurModel { get; set; }

        public WireFrame GenerateWireFrame { get; set; }

        /// <summary>Path of the last generated or downloaded viewer model file.</summary>
        public string ConversionModelName { get; private set; }

        public event ConversionFinishedHandler ConversionFinished;

        public event ViewerWorkFinishedHandler Generate3DModelFinished;

        public event ViewerWorkFinishedHandler Download3DModelFinished;

        private string ServerFile
        {
            get { return Path.Combine(edmiCOMapi.StoreFolder, CurModel.Repository, CurModel.Model + ".omx"); }
        }

        private string LocalFile
        {
            get { return Path.Combine(Path.GetTempPath(), "OctagaViewer", CurModel.Repository + "_" + CurModel.Model + ".omx"); }
        }

        /// <summary>2: no viewer model on the server, 1: on the server but not (or older) here, 0: the local copy is current.</summary>
        public int CheckconvertionExistsOnServer()
        {
            if (!File.Exists(ServerFile))
                return 2;
            if (!File.Exists(LocalFile) || File.GetLastWriteTimeUtc(LocalFile) < File.GetLastWriteTimeUtc(ServerFile))
                return 1;
            ConversionModelName = LocalFile;
            return 0;
        }

        /// <summary>Writes the viewer model of CurModel next to the model on the server.</summary>
        public void Generate3DModelAsync(bool overwrite)
        {
            bool ok = false;
            if (overwrite || !File.Exists(ServerFile))
            {
                var result = CurModel.SelectInstances("IfcProduct", "GlobalId", "", 0, 0, "", "", "", 32768);
                if (result.GetLastError == 0)
                {
                    var lines = new List<string>();
                    for (int i = 0; i < result.NumberOfRows; i++)
                        lines.Add(result.CellText(i, 0) + "\t" + result.GetType(i));
                    File.WriteAllLines(ServerFile, lines);
                    ok = true;
                }
            }
            else
            {
                ok = true;
            }
            if (ok)
                ConversionModelName = ServerFile;
            if (ConversionFinished != null)
                ConversionFinished(ok);
            if (ok && Generate3DModelFinished != null)
                Generate3DModelFinished(this);
        }

        /// <summary>Copies the server's viewer model to the local viewer folder.</summary>
        public void Download3DModelAsync(string modelName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LocalFile));
            File.Copy(ServerFile, LocalFile, true);
            ConversionModelName = LocalFile;
            if (Download3DModelFinished != null)
                Download3DModelFinished(this);
        }

        /// <summary>
        /// Converting from a local EDM database runs the EDM engine in this process, which needs an
        /// EDM licence the stand-in does not have: the conversion reports failure.
        /// </summary>
        public void ConvertModelFromDatabaseAsync(string servicePath, string databaseName, int modelInstanceId, string repository)
        {
            if (ConversionFinished != null)
                ConversionFinished(false);
        }
    }
}
