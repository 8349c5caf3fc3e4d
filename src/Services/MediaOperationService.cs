using AudioSeparation.Desktop.Interfaces;
using FFMpegCore;
using Instances;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AudioSeparation.Desktop.Services
{
    public class MediaOperationService : IMediaOperationService, IDisposable
    {

        /// <summary>
        /// Holds each prepared ffmpeg job under its Guid, from creation until it finishes or is
        /// cancelled.
        /// </summary>
        private Dictionary<Guid, FFMpegArgumentProcessor> ProcessTaskFactory = new Dictionary<Guid, FFMpegArgumentProcessor>();

        public MediaOperationService()
        {
        }

        public Guid ExtractAudioFFMpegArgumentProcessor(string sourceFilePath, string destinationFilePath)
        {
            var guid = Guid.NewGuid();
            var processor = FFMpeg.ExtractAudioArguments(sourceFilePath, destinationFilePath);
            this.ProcessTaskFactory.Add(guid, processor);

            return guid;
        }

        public async Task<bool> FFmpegProcessAsync(Guid guid, Action<object, (DataType, string)> outputAction)
        {
            return await Task.Run(() =>
            {
                if (this.ProcessTaskFactory.ContainsKey(guid))
                {
                    // Blocks a pool thread until ffmpeg exits. The entry is removed only
                    // afterwards, so Cancel can still find it mid-run.
                    var result = this.ProcessTaskFactory[guid].ProcessSynchronously(true, outputAction);
                    this.ProcessTaskFactory.Remove(guid);
                    return result;
                }

                // An unknown Guid, for example one already removed by Cancel, counts as success.
                return true;
            });
        }

        public bool Cancel(Guid guid)
        {
            if (this.ProcessTaskFactory.ContainsKey(guid))
            {
                // Stops a running job through the stop action FFMpegCore hands back, then forgets
                // the entry.
                this.ProcessTaskFactory[guid].CancellableThrough(out var stopAction);
                stopAction?.Invoke();

                this.ProcessTaskFactory.Remove(guid);
            }
            return true;
        }

        public async Task<IMediaAnalysis> MediaAnalyseAsync(string sourceFilePath)
        {
            return await FFProbe.AnalyseAsync(sourceFilePath);
        }

        public void Dispose()
        {
            // Stops every job still registered.
            foreach (var item in this.ProcessTaskFactory)
            {
                item.Value.CancellableThrough(out var action);
                action?.Invoke();
            }

            this.ProcessTaskFactory.Clear();
        }
    }
}
