// Stand-in for the author's unpublished library myLibrary (yFiles): only the members that src/ calls.
using System;
using System.IO;
using System.Text;

namespace myLibrary.yFiles
{
    /// <summary>Called once per line; returning false stops the reading.</summary>
    public delegate bool callback_read_line(string line);

    public class txt_read
    {
        private StreamReader reader;

        public txt_read(string file_name, string encoding)
        {
            reader = new StreamReader(new FileStream(file_name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite),
                Encoding.GetEncoding(encoding));
        }

        public void read_line(callback_read_line callback)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (!callback(line))
                    break;
            }
        }

        public void close()
        {
            reader.Dispose();
        }
    }

    public class txt_write
    {
        protected StreamWriter writer;

        public txt_write(string file_name, bool append, string encoding)
        {
            writer = new StreamWriter(new FileStream(file_name, append ? FileMode.Append : FileMode.Create,
                FileAccess.Write, FileShare.ReadWrite), Encoding.GetEncoding(encoding));
            writer.NewLine = "\r\n";
        }

        /// <summary>Lines written after close are dropped: worker threads may still log one last
        /// line while another thread closes the file.</summary>
        public virtual void write_line(string str)
        {
            lock (this)
            {
                if (writer != null)
                    writer.WriteLine(str);
            }
        }

        public void flush()
        {
            writer.Flush();
        }

        public void close()
        {
            lock (this)
            {
                if (writer != null)
                    writer.Dispose();
                writer = null;
            }
        }
    }

    /// <summary>A UTF-8 text log: each line starts with the time and is written through at once.</summary>
    public class log_txt : txt_write
    {
        public string FileName { get; private set; }

        public log_txt(string file_name, bool append) : base(file_name, append, "UTF-8")
        {
            FileName = file_name;
            writer.AutoFlush = true;
        }

        public override void write_line(string str)
        {
            base.write_line(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + str);
        }
    }
}
