// Stand-in: the program was written against an FFMpegCore build with ExtractAudioArguments and a
// ProcessSynchronously that reports output lines, and against the older Instances package's
// DataType enum. The served FFMpegCore 5.5 and Instances 3.x have neither, so these members hand
// the work on to the served FFMpegCore.
using System;
using FFMpegCore;
using FFMpegCore.Enums;

namespace Instances
{
    public enum DataType
    {
        Output,
        Error
    }
}

namespace FFMpegCore
{
    using Instances;

    public static class FFMpegCompat
    {
        extension(FFMpeg)
        {
            /// <summary>
            /// Prepares a run that writes the input's audio alone to output.
            /// </summary>
            public static FFMpegArgumentProcessor ExtractAudioArguments(string input, string output)
            {
                return FFMpegArguments
                    .FromFileInput(input)
                    .OutputToFile(output, true, options => options.DisableChannel(Channel.Video));
            }
        }

        /// <summary>
        /// Runs ffmpeg, handing each stdout line to outputAction as DataType.Output and each stderr
        /// line, where ffmpeg writes its progress, as DataType.Error. A run stopped through
        /// CancellableThrough reports true.
        /// </summary>
        public static bool ProcessSynchronously(this FFMpegArgumentProcessor processor, bool throwOnError, Action<object, (DataType, string)> outputAction)
        {
            processor
                .NotifyOnOutput(line => outputAction(processor, (DataType.Output, line)))
                .NotifyOnError(line => outputAction(processor, (DataType.Error, line)));
            try
            {
                return processor.ProcessSynchronously(throwOnError);
            }
            catch (OperationCanceledException)
            {
                return true;
            }
        }
    }
}
