/*
 * Replaces a running program with a newer exe and restarts it, driven only by positional launch
 * arguments. On load it kills every process named args[0], moves the file at args[2] over the exe
 * in folder args[1], and writes version strings into a current-user key and a local-machine key.
 * It then starts the new exe and exits. Each step is logged to the list box, many also to message
 * boxes. The steps run in a fixed order inside one try block, so an exception skips every later
 * step, shows its message and closes the form.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Security.AccessControl;


namespace UpdateOnFly_OPC_UA
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Indices 0 to 8 are read during loading. A shorter array throws IndexOutOfRangeException
        /// at the first missing index, which the catch in Form1_Load turns into a message and an
        /// exit.
        /// </summary>
        string[] args;

        /// <summary>
        /// ARGS must not be null: its Length is read here, outside any try, so a null array makes
        /// the constructor throw.
        /// </summary>
        public Form1(string[] ARGS)
        {
            args  = ARGS;
            InitializeComponent();
            MessageBox.Show("Количество = " + ARGS.Length.ToString());
        }

        /// <summary>
        /// Wired to the form's Load event in the designer, so it runs once, before the form is
        /// first shown.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                MessageBox.Show("Количество = " + args.Length.ToString());
                lb.Items.Add("Аргументы запуска Update:");
                for (int i = 0; i < args.Length; i++)
                {
                    lb.Items.Add(args[i]);
                    MessageBox.Show("Аргументы запуска Update: [" + i.ToString() + "] = " + args[i]);
                }
                lb.Items.Add("----------");
                lb.Items.Add("Начинаю завершение старого процесса!");
                // With an empty argument list the loop above is skipped and this is the first
                // index that throws.
                lb.Items.Add(args[0]);
                lb.Items.Add("Если он ещё запущен");
                MessageBox.Show("Начинаю завершение старого процесса!");
                //Закрываем процесс - (если он ещё запущен)
                lb.Items.Add("----------");
                // Process names are matched without the ".exe" extension. The list is queried
                // again after each round of Kill calls, because Kill can return before the process
                // has exited. The form's thread stays blocked until the name no longer appears.
                while (Process.GetProcessesByName(args[0]).Length > 0)
                {
                    Process[] localProcs = Process.GetProcessesByName(args[0]);
                    for (int i = 0; i < localProcs.Length; i++)
                    {
                        localProcs[i].Kill();
                    }
                }
                lb.Items.Add("Процесс удалился(закрылся)!");
                MessageBox.Show("Процесс удалился(закрылся)!");
                lb.Items.Add("----------");
                // Example: args[1] = "C:\App" and args[0] = "Sim" give "C:\App\Sim.exe". The move
                // and the final start use the same path.
                string PathAndname = args[1] + "\\" + args[0] + ".exe";
                lb.Items.Add("Запуск удаления старого ехе-шника!");
                // удаление необходимого файла (Старый ехе-шник):
                if (File.Exists(PathAndname) && File.Exists(args[2]))
                {
                    // File.Move throws if the destination already exists, so the old exe has to go
                    // first, and only when the downloaded one is there to take its place.
                    File.Delete(PathAndname);
                }
                MessageBox.Show("Старый ехе-шник удален!");
                lb.Items.Add("Старый ехе-шник удален!");
                lb.Items.Add("----------");
                lb.Items.Add("Копирую новый ехе-к с AppData в ProgramFiles");
                //Копируем ехе-к на место старого
                File.Move(args[2], PathAndname);
                lb.Items.Add("Новый ехе-к скопирован в ProgramFiles");
                lb.Items.Add("----------");
                lb.Items.Add("Правим версию в реестре");
                //Правим версию в реестре
                RegistryKey rk = Registry.CurrentUser;
                // The existence check opens a read-only key and discards it. A writable handle is
                // opened below only when args[4] exists under HKEY_CURRENT_USER.
                if (rk.OpenSubKey(args[4]) == null)
                {
                    MessageBox.Show("Имя раздела версии в реестре найти не удалось и изменить Ver не удалось!!!!!!");
                    lb.Items.Add("Имя раздела версии в реестре найти не удалось и изменить Ver не удалось!!!!!!");
                }
                else
                {
                    // A writable open that is denied throws. The catch then skips both the
                    // Uninstall edits and the restart.
                    rk = Registry.CurrentUser.OpenSubKey(args[4], RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                    // Ver is overwritten only when it already exists, so a missing value is
                    // reported, not created.
                    if (rk.GetValue("Ver") == null)
                    {
                        MessageBox.Show("Версию в реестре изменить не удалось!!!!!!");
                        lb.Items.Add("Исправить версию в реестре не удалось");
                    }
                    else
                    {
                        rk.SetValue("Ver", args[3]);
                        lb.Items.Add("Версию в реестре исправили");
                    }
                    rk.Close();
                }
                lb.Items.Add("----------");
                lb.Items.Add("Правим версию в установки и удаллении программ в реестре");
                //Правим версию в описании приложения в удалить и изменить
                RegistryKey rk2 = Registry.LocalMachine;
                // Example: args[5] = "A\B" and args[6] = "C" give "A\B C", one path whose last
                // segment contains a space.
                string RegPath = args[5] + " " + args[6];

                if (rk2.OpenSubKey(RegPath) == null)
                {
                    MessageBox.Show("Имя раздела Uninstall в реестре найти не удалось и изменить DisplayVersion и DisplayName не удалось!!!!!!");
                    lb.Items.Add("Имя раздела Uninstall в реестре найти не удалось и изменить DisplayVersion и DisplayName не удалось!!!!!!");
                }
                else
                {
                    // Writing under HKEY_LOCAL_MACHINE normally requires the process to run with
                    // administrator rights.
                    rk2 = Registry.LocalMachine.OpenSubKey(RegPath, RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.FullControl);

                    if (rk2.GetValue("DisplayVersion") == null)
                    {
                        MessageBox.Show("DisplayVersion Uninstall в реестре изменить не удалось!!!!!!");
                        lb.Items.Add("Исправить DisplayVersion Uninstall в реестре не удалось");
                    }
                    else
                    {
                        rk2.SetValue("DisplayVersion", args[7]);
                        lb.Items.Add("DisplayVersion Uninstall в реестре исправили");
                    }
                    if (rk2.GetValue("DisplayName") == null)
                    {
                        MessageBox.Show("DisplayName Uninstall в реестре изменить не удалось!!!!!!");
                        lb.Items.Add("Исправить DisplayName Uninstall в реестре не удалось");
                    }
                    else
                    {
                        // Example: args[8] = "Sim" and args[7] = "2.0" give "Sim 2.0", paired with
                        // the DisplayVersion "2.0" written above.
                        rk2.SetValue("DisplayName", args[8] + " " + args[7]);
                        lb.Items.Add("DisplayName Uninstall в реестре исправили");
                    }
                    rk2.Close();
                }
                lb.Items.Add("----------");
                lb.Items.Add("Запускаю новый ехе-к");
                //Запускаем ехе-к

                Process.Start(PathAndname);
                lb.Items.Add("Новый ехе-к запущен");
                // The new exe runs as its own process, so exiting here leaves it running.
                System.Windows.Forms.Application.Exit();
            }
            catch (Exception ex)
            {
                // Steps already done are not undone. If the move fails, for instance, the old exe
                // may already be deleted and no program is restarted.
                MessageBox.Show("В процессе обновления возникло исключение" + Environment.NewLine + ex.Message);
                System.Windows.Forms.Application.Exit();
            }
        }
    }
}
