/*
 * Keeps ffmpeg audio-extraction jobs in a map keyed by Guid, runs or stops them on request, and
 * passes ffprobe analysis through. A caller first calls ExtractAudioFFMpegArgumentProcessor to
 * prepare a job and get its Guid, then calls FFmpegProcessAsync with that Guid to run it. Cancel
 * may be called with the same Guid in the meantime, and Dispose stops whatever is still held.
 */
using AudioSeparation.Desktop.Interfaces;
using FFMpegCore;
using Instances;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace AudioSeparation.Desktop.Services
{
    public class MediaOperationService : IMediaOperationService, IDisposable
    {

        /// <summary>
        /// Holds each prepared ffmpeg job under its Guid, from creation until it finishes or is
        /// cancelled. Concurrent, since a job ends on a pool thread while Cancel, Dispose and new
        /// jobs come from the caller's.
        /// </summary>
        private ConcurrentDictionary<Guid, FFMpegArgumentProcessor> Processors = new ConcurrentDictionary<Guid, FFMpegArgumentProcessor>();

        public MediaOperationService()
        {
        }

        public Guid ExtractAudioFFMpegArgumentProcessor(string sourceFilePath, string destinationFilePath)
        {
            var guid = Guid.NewGuid();
            var processor = FFMpeg.ExtractAudioArguments(sourceFilePath, destinationFilePath);
            this.Processors.TryAdd(guid, processor);

            return guid;
        }

        /// <summary>
        /// Runs the job on a pool thread, blocking there until ffmpeg exits, and forwards each
        /// output line to outputAction before the entry is removed. A Guid that is not in the map,
        /// such as one already cancelled, yields true without running anything.
        /// </summary>
        public async Task<bool> FFmpegProcessAsync(Guid guid, Action<object, (DataType, string)> outputAction)
        {
            return await Task.Run(() =>
            {
                if (this.Processors.TryGetValue(guid, out var processor))
                {
                    var result = processor.ProcessSynchronously(true, outputAction);
                    this.Processors.TryRemove(guid, out _);
                    return result;
                }

                return true;
            });
        }

        /// <summary>
        /// Gets the stop action from the processor, invokes it and drops the entry. Returns true
        /// whether or not the Guid was known.
        /// </summary>
        public bool Cancel(Guid guid)
        {
            if (this.Processors.TryGetValue(guid, out var processor))
            {
                processor.CancellableThrough(out var stopAction);
                stopAction?.Invoke();

                this.Processors.TryRemove(guid, out _);
            }
            return true;
        }

        public async Task<IMediaAnalysis> MediaAnalyseAsync(string sourceFilePath)
        {
            return await FFProbe.AnalyseAsync(sourceFilePath);
        }

        /// <summary>
        /// Stops every job still held, whether running or not yet started, then empties the map.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in this.Processors)
            {
                item.Value.CancellableThrough(out var action);
                action?.Invoke();
            }

            this.Processors.Clear();
        }
    }
}
