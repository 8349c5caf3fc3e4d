/*
 * Extraction jobs are created first and named by the returned Guid, which FFmpegProcessAsync runs
 * with a per-line callback and Cancel stops; MediaAnalyseAsync probes files.
 */
using FFMpegCore;
using Instances;
using System;
using System.Threading.Tasks;

namespace AudioSeparation.Desktop.Interfaces
{
    public interface IMediaOperationService
    {
        Guid ExtractAudioFFMpegArgumentProcessor(string sourceFilePath, string destinationFilePath);

        Task<bool> FFmpegProcessAsync(Guid guid, Action<object, (DataType, string)> outputAction);

        bool Cancel(Guid guid);

        Task<IMediaAnalysis> MediaAnalyseAsync(string sourceFilePath);
    }
}
