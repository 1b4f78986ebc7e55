/*
 * Maps a range of slave addresses to per-slave text log files, plus a thread log and a data log,
 * in one directory. The constructor only builds the per-slave paths. create_files deletes old logs
 * and opens the files, and write_log, get_file_name and close_files use that array by index, so
 * create_files must run first.
 */
using System;
using System.IO;
using myLibrary.yFiles;

namespace ModbusMasterSimulation
{
    public class log_manager
    {
        private string _file_dir = "";
        private string _file_head_name = "MasterLog_";
        private string[] _files_name;
        private log_txt[] log_files;

        public log_manager(string log_file_dir, int addr_start, int addr_qty)
        {
            try
            {
                _file_dir = log_file_dir;
                if (!_file_dir.EndsWith("\\"))
                    _file_dir += "\\";
                _files_name = new string[addr_qty];
                int tmp_int = addr_start;
                for (int i = 0; i < _files_name.Length; i++)
                {
                    // Each name carries its address as at least two uppercase hex digits: start 10
                    // with quantity 3 gives MasterLog_0A.txt, MasterLog_0B.txt and
                    // MasterLog_0C.txt.
                    _files_name[i] = _file_dir + _file_head_name + tmp_int.ToString("X2") + ".txt";
                    tmp_int++;
                }
            }
            catch (Exception e)
            {
                throw new Exception("log_manager:" + e.Message);
            }
        }
        public void clean_files()
        {
            try
            {
                DirectoryInfo d = new DirectoryInfo(_file_dir);
                FileInfo[] files = d.GetFiles();
                foreach (FileInfo f in files)
                {
                    // Deletes every file in the directory whose name contains the prefix anywhere,
                    // not only at its start.
                    if (f.Name.IndexOf(_file_head_name) >= 0)
                        File.Delete(f.FullName);
                }
            }
            catch (Exception e)
            {
                throw new Exception("clean_files:" + e.Message);
            }
        }
        public void create_files()
        {
            try
            {
                clean_files();
                // Two extra slots follow the per-slave files: index addr_qty holds the thread log
                // and addr_qty + 1 holds the data log, so with 3 slaves they are indexes 3 and 4.
                log_files = new log_txt[_files_name.Length + 2];
                for (int i = 0; i < _files_name.Length; i++)
                {
                    log_files[i] = new log_txt(_files_name[i], true);
                }
                log_files[_files_name.Length] = new log_txt(_file_dir + _file_head_name + "thread.txt", true);
                log_files[_files_name.Length + 1] = new log_txt(_file_dir + _file_head_name + "data.txt", true);
            }
            catch (Exception e)
            {
                throw new Exception("log_manager:create_files:" + e.Message);
            }
        }
        public void write_log(int files_idx, string msg)
        {
            try
            {
                // An out-of-range index, or a call before create_files, throws and is rethrown
                // with the index in the message.
                if (log_files[files_idx] != null)
                    log_files[files_idx].write_line(msg);
            }
            catch (Exception e)
            {
                throw new Exception("log_manager:write_log[" + files_idx + "]:" + e.Message);
            }
        }
        public void close_files()
        {
            if (_files_name == null || log_files == null)
                return;
            // Each close has its own catch, so one failing file does not stop the rest from
            // closing.
            for (int i = 0; i < log_files.Length; i++)
            {
                try
                {
                    log_files[i].close();
                }
                catch { }
            }
        }
        public string get_file_name(int idx)
        {
            try
            {
                // Returns null for an out-of-range index or before create_files has run.
                if (log_files != null && idx >= 0 && idx < log_files.Length)
                    return log_files[idx].FileName;
                return null;
            }
            catch (Exception e)
            {
                throw new Exception("log_manager:get_file_name:" + e.Message);
            }
        }
    }
}
