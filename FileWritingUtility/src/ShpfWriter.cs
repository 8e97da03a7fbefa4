/*
 * Writes a binary recording file: a header with run metadata, one record per component and per
 * channel, then frames of 8-byte double samples. The caller builds the writer, calls initialize to
 * create the file and write the whole header at once, feeds sample blocks through AddData, and
 * ends with CleanUp. AddData buffers samples per channel in dataQueue and writes a frame whenever
 * every channel holds at least its channelWidth samples. CleanUp pads and writes what is left,
 * then closes the stream. After every write the running frame count is patched into the header at
 * byte offset 81.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;

namespace FileWritingUtility
{
    public class ShpfWriter
    {
        private FileStream fileStream;
        private string filePath;

        public List<ComponentParams> Components;
        public List<ChannelParams> Channels;

        long softwareID;
        long softwareVersion;

        public int parameterOffset;
        public long chunkId;
        public long chunkSize;

        public int creatorId;
        public long version;
        public long indexChunkOffset;
        public long testRunId, setRunId, repRunId, subjectId, operatorId;
        public byte frameThroughput;
        public int totalFrame;

        public byte[] recordDate;
        public byte[] testRunName, setRunName, repRunName, testConfigName, subjectName, operatorName, comments;



        




        /// <summary>
        /// Header bytes built by the Add and Reserve helpers during WriteFile and written to the
        /// file in one call; frame data does not pass through it.
        /// </summary>
        List<byte> data = new List<byte>();
        /// <summary>
        /// One pending-sample list per channel, in Channels order, created on the first AddData
        /// call that carries samples.
        /// </summary>
        List<List<double>> dataQueue = new List<List<double>>();
        /// <summary>
        /// Per-channel frame widths copied from Channels by CalculateSamplesPerFrame. It is null
        /// until initialize has run, and QueueIsReady, WriteQueue and FlushQueue index it by
        /// channel position.
        /// </summary>
        int[] channelWidthCheck = null;
        /// <summary>
        /// Grows by frameThroughput for each frame written, not by one; iterateFileFrameCount
        /// stores it in the header.
        /// </summary>
        int frameCounter = 0;

        public byte processorType = 54;


        public ShpfWriter(string fileOutLocation, int FrameThroughput, 
            long UniqueSoftwareIdentifierID = 16, long versionOfSoftware = 1,
            string SubjectName = "subjectName",
            string OperatorName = "operatorName", string TestConfigName = "testCfgName",
            string TestRunName = "testRunName", string SetRunName = "setRunName",
            string RepRunName = "repRunName", string Comments = "insert comments here")
        {
            filePath = fileOutLocation;
            // Unchecked cast, so values above 255 wrap: 256 becomes 0, which makes AddData refuse
            // all data.
            frameThroughput = (byte)FrameThroughput;
            softwareID = UniqueSoftwareIdentifierID;
            softwareVersion = versionOfSoftware;
            subjectName = Encoding.ASCII.GetBytes(SubjectName);
            operatorName = Encoding.ASCII.GetBytes(OperatorName);
            testConfigName = Encoding.ASCII.GetBytes(TestConfigName);
            testRunName = Encoding.ASCII.GetBytes(TestRunName);
            setRunName = Encoding.ASCII.GetBytes(SetRunName);
            repRunName = Encoding.ASCII.GetBytes(RepRunName);
            comments = Encoding.ASCII.GetBytes(Comments);
            // Formatted with the current culture, so its length, and with it the header size,
            // varies with machine settings.
            recordDate = Encoding.ASCII.GetBytes(DateTime.Now.ToString());

        }

        /// <summary>
        /// Must run before AddData, because it sets Channels and, through WriteFile,
        /// channelWidthCheck. FileMode.Create overwrites an existing file at the path.
        /// </summary>
        public bool initialize(List<ComponentParams> componentParams, List<ChannelParams> channelParameters)
        {
            //create the file
            fileStream = new FileStream(filePath, FileMode.Create);
            //intiialize the component and channel lists
            Components = componentParams;
            Channels = channelParameters;
            //write the file
            WriteFile();

            
            
            // Returns true whatever WriteFile reports.
            return true;
            
        }

        /// <summary>
        /// Appends the header, the component records and the channel records to data in this order,
        /// then writes them with one Write call. The layout is positional, so adding, removing or
        /// reordering an Add shifts every later offset, including the frame-count slot at 81 that
        /// iterateFileFrameCount patches.
        /// </summary>
        bool WriteFile()
        {
            //file header
            //chunk header
            Add((byte)1);
            Add((byte)81);
            Add(processorType);
            Reserve();
            Add(softwareID);
            Add(softwareVersion);
            // Channel count, then total samples per frame, then the header size from
            // CalculateHeaderSize.
            Add(Channels.Count);
            Add(CalculateSamplesPerFrame());
            Add(CalculateHeaderSize());
            Add(4L);

            Add(testRunId);
            Add(setRunId);
            Add(repRunId);
            Add(subjectId);
            Add(operatorId);
            Add(frameThroughput);
            // Starts at byte offset 81: three single bytes, a reserved byte, two longs, three
            // ints, one long, five longs and one byte come before it (3+1+16+12+8+40+1 = 81).
            Add(totalFrame);
            Reserve(2);//reserves space to make the struct the right size


            
            // Each CalculateParameterSize call adds the string lengths to the object's stored
            // size, and this sum is taken right after calling it once per object.
            int ParameterSizes = 0;
            foreach (ComponentParams c in Components)
            {
                c.CalculateParameterSize();
                ParameterSizes += c.parameterSize;
            }
            foreach (ChannelParams chan in Channels)
            {
                chan.CalculateParameterSize();
                ParameterSizes += chan.parameterSize;
            }

            Add(ParameterSizes);
            Add(Components.Count);
            Add(Channels.Count);
            // Lengths are stored as single bytes with an unchecked cast, so a 300-byte string is
            // recorded as 44 while all 300 bytes are still written.
            Add((byte)recordDate.Length);
            Add((byte)testRunName.Length);
            Add((byte)setRunName.Length);
            Add((byte)repRunName.Length);
            Add((byte)testConfigName.Length);
            Add((byte)subjectName.Length);
            Add((byte)operatorName.Length);
            Add((byte)comments.Length);

            //add header strings
            Add(recordDate);
            // Strings follow in the same order as their length bytes above, with no separators; a
            // reader finds each boundary from those lengths.
            Add(testRunName); Add(setRunName); Add(repRunName); Add(testConfigName); Add(subjectName); Add(operatorName); Add(comments);
            

            //begin param writing
            //components
            foreach (ComponentParams c in Components)
            {
                // Each component record opens with its own size, followed by its fixed fields and
                // the two length-prefixed strings.
                Add(c.parameterSize);
                Add(c.sid);
                Add(c.stype);
                Add(c.modeID);
                Add(c.sensornumber);
                Add(c.channelcount);
                Add(c.batterypercent);
                Add(c.poweroncount);
                Add(c.powerontime);
                Add((byte)c.nameBytes.Length);
                Add((byte)c.firmwareBytes.Length);
                Add(c.nameBytes);
                Add(c.firmwareBytes);


            }

            //channels
            foreach (ChannelParams chan in Channels)
            {
                Add(chan.parameterSize);
                Add(chan.globalChannelIndex);
                Add(chan.chanDataSource);
                Add(chan.channelNumber);
                // One zero byte between the three index bytes and the eight doubles.
                Reserve();
                Add(chan.externalGain); Add(chan.externalOffset); Add(chan.internalGain); Add(chan.internalOffset);
                Add(chan.rangeMin); Add(chan.rangeMax); Add(chan.sampleRate); Add(chan.requestedSampleRate);
                Add(chan.requestedNumberOfSamples);
                // Packs the two flags: bit 1 is userSensorValues and bit 0 is logThisChannel, so
                // true and false give 2.
                byte tempbyte = (byte)(System.Convert.ToByte(chan.userSensorValues) << 1 | System.Convert.ToByte(chan.logThisChannel));
                Add(tempbyte);
                Add(chan.assignedTimeChannelIndex);
                Add(chan.timeIncrement);
                Add(chan.channelWidth);
                Add(chan.hpfChannelType);
                Add(chan.channelDataType);
                Add((byte)chan.name.Length);
                Add((byte)chan.unit.Length);
                Add((byte)chan.internalName.Length);
                Add((byte)chan.startTrigger.Length);
                Add((byte)chan.stopTrigger.Length);
                Add((byte)chan.startTime.Length);
                Add(chan.name);
                Add(chan.unit);
                Add(chan.internalName);
                Add(chan.startTrigger);
                Add(chan.stopTrigger);
                Add(chan.startTime);
            }


            // Write also patches the frame count, which is still 0 at this point.
            return Write(data.ToArray());
        }

        /// <summary>
        /// Also fills channelWidthCheck, which the queueing methods rely on. Example: widths 2 and
        /// 3 give 5 samples, so each frame is 40 bytes.
        /// </summary>
        int CalculateSamplesPerFrame()
        {
            channelWidthCheck = new int[Channels.Count];
            int idx = 0;
            int channelSum = 0;
            foreach (ChannelParams chan in Channels)
            {
                channelWidthCheck[idx] = chan.channelWidth;
                channelSum += chan.channelWidth;
                idx++;
            }

            return channelSum;
        }

        /// <summary>
        /// Base of 85 plus the eight header string lengths. With every default string the text adds
        /// 85, so the result is 170 plus the record date length.
        /// </summary>
        int CalculateHeaderSize()
        {
            int headerSize = 85;

            headerSize += recordDate.Length;
            headerSize += testRunName.Length;
            headerSize += setRunName.Length; 
            headerSize += repRunName.Length;
            headerSize += testConfigName.Length;
            headerSize += subjectName.Length; 
            headerSize += operatorName.Length; 
            headerSize += comments.Length;

           
            return headerSize;
        }

        /// <summary>
        /// Appends at the current position, then rewrites the header frame count.
        /// </summary>
        bool Write(byte[] dataIn)
        {
            fileStream.Write(dataIn, 0, dataIn.Length);
            iterateFileFrameCount();
            return true;
        }

        /// <summary>
        /// Saves the position, overwrites the four bytes at offset 81 with frameCounter, and seeks
        /// back so the next Write continues at the end of the file.
        /// </summary>
        void iterateFileFrameCount()
        {
            long pos = fileStream.Position;
            fileStream.Position = 81;
            fileStream.Write(
                BitConverter.GetBytes(frameCounter), 0 , sizeof(int));
            fileStream.Position = pos;
        }


        /// <summary>
        /// Takes one list per channel, in Channels order. When frameThroughput is 0 or the list
        /// count differs from the channel count, it returns false and queues nothing.
        /// </summary>
        public bool AddData(List<List<double>> dataIn)
        {
            //there is never really a reason to send less than this frame throughput
            if (frameThroughput < 1)
            {
                return false;
            }


            else
            {
                //buffer the data here and only write to the file once you have a chunk
                if(dataIn.Count != Channels.Count)//this needs to be the same for everything to work correctly
                {
                    return false; //erroring out
                }
                // Nothing is queued only when every channel is empty.
                if (dataIn.All(l => l.Count == 0))
                {
                    return true; //we have no error, but we also didnt write anything
                }


                else
                {
                    // Queue lists are created from the shape of the first non-empty call; the
                    // count check above keeps later calls the same size.
                    if (dataQueue.Count == 0)//initialization
                    {
                        foreach (List<double> l in dataIn)
                        {
                            dataQueue.Add(new List<double>());//resize our queue
                        }

                    }


                    int idx = 0;
                    foreach (List<double> l in dataIn)
                    {
                        dataQueue[idx].AddRange(l);
                        idx++;
                    }

                    // Every full frame is written; samples short of a frame stay queued until the
                    // next call or CleanUp.
                    bool written = WriteQueue();
                    // Writes frames until some channel holds less than its width. The method
                    // returns true if at least one frame was written and false if the samples were
                    // only queued: with widths 2 and 3, adding 1 and 3 new samples queues them and
                    // returns false.
                    while (written && QueueIsReady())
                        written = WriteQueue();
                    return written;

                }
            }
        }

        /// <summary>
        /// True only when every channel's queue holds at least its width from channelWidthCheck.
        /// </summary>
        bool QueueIsReady()
        {
            int idx = 0;
            foreach (List<double> l in dataQueue)
            {
                if (l.Count < channelWidthCheck[idx]) return false;//skip early
                idx++;
            }

            return true;
        }

        bool WriteQueue()
        {
            if (QueueIsReady())
            {
                List<double> dataToWrite = new List<double>();
                int idx = 0;
                //load in the approprate sizes
                foreach(int n in channelWidthCheck)
                {
                    for (int i = 0; i < n; i++)
                    {
                        // Takes the first n samples of channel idx, so a frame is channel 0's
                        // block, then channel 1's, and so on; those samples are then removed from
                        // the front of that queue.
                        dataToWrite.Add(dataQueue[idx][i]);
                    }
                    dataQueue[idx].RemoveRange(0, n);
                    idx++;
                }


                //convert the data to an array of binary
                byte[] byteBuffer = new byte[dataToWrite.Count * 8];
                // Copies the doubles' raw 8-byte in-memory form, so byte order follows the
                // machine's.
                Buffer.BlockCopy(dataToWrite.ToArray(), 0, byteBuffer, 0, byteBuffer.Length);

                //write it to the file
                frameCounter = frameCounter + frameThroughput;
                // The counter is raised before Write so the header holds the new total.
                return Write(byteBuffer);
            }

            return false;
        }

        /// <summary>
        /// Writes one last frame from what remains, padding short channels with zeros. AddData
        /// leaves less than a frame queued.
        /// </summary>
        void FlushQueue()
        {
            //process anything that's in the queue
            if (dataQueue.Count == 0) return;

            // Returns without writing when no samples are queued at all, so CleanUp adds no
            // all-zero frame.
            if (IsEmpty(dataQueue)) return;

            List<double> dataToWrite = new List<double>();
            int idx = 0;
            //load in the approprate sizes
            foreach (int n in channelWidthCheck)
            {
                for (int i = 0; i < n; i++)
                {
                    // Pads a short channel with 0.0 until index i exists. The check repeats for
                    // each i, so by the last index the channel holds n values. Example: with n = 4
                    // and 1 queued sample, the frame gets that sample and three zeros.
                    if(dataQueue[idx].Count < n)
                    {
                        for(int j = 0; j < n - dataQueue[idx].Count; j++)
                            dataQueue[idx].Add(0.0);
                    }
                    dataToWrite.Add(dataQueue[idx][i]);
                }
                // After the padding above, every channel holds at least n values, so this removal
                // cannot run short.
                dataQueue[idx].RemoveRange(0, n);
                idx++;
            }




            //convert the data to an array of binary
            byte[] byteBuffer = new byte[dataToWrite.Count * 8];
            Buffer.BlockCopy(dataToWrite.ToArray(), 0, byteBuffer, 0, byteBuffer.Length);

            //write it to the file
            frameCounter = frameCounter + frameThroughput;

            Write(byteBuffer);           

        }

        //helper functions
        #region helper functions
        void Reserve(int n = 1)
        {
            // Appends n zero bytes to keep later header fields at their fixed offsets.
            for (int i = 0; i < n; i++)
            {
                data.Add(0);
            }
        }

        void Add(byte val)
        {
            data.Add(val);
        }
        /// <summary>
        /// BitConverter emits the machine's native byte order: 4 bytes for int and float, 8 for
        /// long and double.
        /// </summary>
        void Add(int val)
        {
            data.AddRange(BitConverter.GetBytes(val));
        }

        void Add(long val)
        {
            data.AddRange(BitConverter.GetBytes(val));
        }

        void Add(double val)
        {
            data.AddRange(BitConverter.GetBytes(val));
        }

        void Add(float val)
        {
            data.AddRange(BitConverter.GetBytes(val));
        }

        void Add(byte[] val)
        {
            data.AddRange(val);
        }

        /// <summary>
        /// True when every channel list is empty, including when there are no lists.
        /// </summary>
        bool IsEmpty(List<List<double>> buffer)
        {
            return buffer.All(l => l.Count == 0);
        }
        #endregion
        #region CleanUp
        /// <summary>
        /// Call once after the last AddData. It writes the remaining partial frame, then closes the
        /// file, and the writer takes no data afterwards.
        /// </summary>
        public void CleanUp()
        {
            //before cleaning up, we need to do a final frame write to ensure there is no data loss before closing
            FlushQueue();

            fileStream.Close();
        }

        #endregion

    }

}
