/*
 * Builds report data for unit allocations. SetImagePartnerPath attaches a Base64 logo column to a
 * partner table. GetReportFundWiseSummary first loads the model's funds. It then queries summed
 * units per fund and allocation type. Next it fixes one bid price date. For each distinct fund and
 * allocation type it asks DocAllocationService for cash values and writes one row into a new
 * "AllocationFundSummary" table. The bid price date and the spread-derived price are computed once
 * and shared by every per-fund call. Only funds with some value and a non-zero share in
 * model.Funds reach the result.
 */
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System;
using System.Data;
using System.IO;
using System.Text;
using FenleRex.DordaTia.Utils;
using FenleRex.WelneLix.Models.ILAS;
using FenleRex.WelneLix.Services.ILAS;
namespace FenleRex.WelneLix.Services.Reports
{
    public partial class ReportsService
    {
        /// <summary>
        /// Adds an "ImageDataP" column and fills it on every row with the Base64 text of the file
        /// named in LOGO_ATTACHMENT, or with a fixed Base64 literal when no readable file exists.
        /// DataTable.Columns.Add throws DuplicateNameException if the column is already there, so
        /// call this only once per table.
        /// </summary>
        public static void SetImagePartnerPath(System.Data.DataTable dt)
        {
            string LogoPathTable = "";
            dt.Columns.Add("ImageDataP");
            // Commits the new column before the loop, so the row edits below are the only pending
            // changes on each row.
            dt.AcceptChanges();
            foreach (DataRow dr in dt.Rows)
            {
                // Reset for every row, so a path from the previous row can never be reused when
                // this row's LOGO_ATTACHMENT is DBNull.
                LogoPathTable = "";
                if (dr["LOGO_ATTACHMENT"] != System.DBNull.Value)
                    LogoPathTable = dr["LOGO_ATTACHMENT"].ToString();/// LOGO_ATTACHMENT is an image path of db table

                // A DBNull attachment leaves the path as "", and File.Exists returns false for
                // that, so both a missing value and a missing file take the fallback branch.
                if (LogoPathTable != null && File.Exists(LogoPathTable))
                {
                    byte[] imageData = null;
                    using (Stream streamReader = File.OpenRead(LogoPathTable))
                    {
                        // The buffer is sized to the whole file length, so the complete file
                        // content is what gets Base64-encoded into the row.
                        imageData = new byte[streamReader.Length];
                        streamReader.Read(imageData, 0, imageData.Length);
                        dr["ImageDataP"] = Convert.ToBase64String(imageData);
                    }
                }
                else
                {

                    // Fixed fallback value, so every row ends with a non-empty ImageDataP.
                    dr["ImageDataP"] = "iVBORw0KGgoAAAANSUhEUgAAAK8AAAChCAYAAACxmO8FAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAAEnQAABJ0Ad5mH3gAABkjSURBVHhe7Z15/E3F/8db+CpLsqWUNSpZ8rCnLBUqaymULfsSEaJCKrJme1BkTYTQIkuiQoisZd+3SKIkWv6cX895/OY85p7P3I97P3c7597xeDwfn+vMWWZ5zXveZ2bOzDWXLl0SFovf4J8Vr8WXWPFafMtVxXv58mWLJWGYNKkwivfKlSvy74ULF8Rvv/1msSSE33//Xfz555+OHt1I8f79999CZ9OmTaJVq1biwQcftFgSSqdOncSBAwcC9KmQ4v3333+F4vDhw6J58+bif//7n7jmmmssloRyww03iG7duonz5887GlWkEe/SpUtFqVKl5IUlSpQQZcqUsVgSQtGiRaUOq1evLrZs2RIgXEgj3o8//ljcdddd8qKVK1dK86yHWyzxAF93/PjxUoe4D99//32ac9IV76effir++uuvgAsslniAeN9++20rXov/sOK1+BYrXotvseK1+BYrXotvseK1+BYrXotvseK1+BYrXotvseK1+BYrXotvseK1+BYrXotvseINgfnz5xuPpyJ8M7Zv3z6ZJwMHDhQtWrQQTZo0EW3bthUjRowQS5YsESdPnjReG22seK/C7t27RZ48ecT69euN4akCZcxHCI0aNRK33367zJNs2bKJzJkzi0yZMsmvam666SaRL18+OUEcUTM5/J9//jHeLxpY8V6FNm3ayHQWLlxYfmxqOifZOXPmjKhXr54U6rXXXivz42pcd9118vzu3buLn376yXjfSLHiTYcdO3aIvHnzynRmyZJFfuhHhpnOTUZIK24A34gpUWaEhx56SGzbti3qVtiKNwhkTLt27QI+Mi1QoICYPXu2/MzadE0ycfHiRTFz5kyn8kZK6dKlxebNm43PyihWvEFYt26dKF68eEABQMWKFeVn/6ZrkgVeyhYsWOB83Bgt7rvvPrF//37jMzOCFa8BFrLgU+qsWbMGZD7gPuAHHz9+3HhtMkDlrFq1apq0RwN6JqL17mDFa2D16tWibNmyAZmukz9/fjF27Fi5Yovpej9z7tw50a9fP9mTYEp7pPAiN336dOOzw8WK1wVWt3fv3karq8N6FcuWLUu6z/6puDTvpjRHiwoVKshKYnp+OFjxuvjqq69E+fLlAzI7GI0bNxaHDh0y3sePsLbX6NGjpWtkSm+0yJ07t/jss8+McQgHK14NrC6jRvRP6pkdDLqQhg8fLq8z3c9vHDt2zOnXjiVUjvbt2xvjEA5WvBobNmyQvQl6Rl8NfLg1a9bEdCQpXjAiFqsXNTdVqlSR4jPFI1SseP8frCdWVM/gUMH/jYYPl2iWL18ucubMaUxjtOGFmAUbTfEIFSve/8Bqbt26VVSqVCkgg8Oha9eusmPfdH+/QLma0hYLWKjxhx9+MMYjVKx4/wPR8aKiZ25GmDRpkq/dh3iKlxE3Jj2Z4hEqVrz/sWfPHrlcpp65GeHmm2/29ewzZo1lz57dmLZoQ3fc0aNHjfEIlZQXL/200bC6wNTAhg0byrd207O8DiNr5cqVM6Yt2uCiRTrIk/LiZbpfNMfwc+TIIfr06SP++OMP4/O8zJEjR0TLli2N6YomTHZq3bp1xC5Wyot31KhRARkbDYoUKSLmzZtnfJ6XocINGTLEmKZognsVjfxJafGePXs2Jl1D119/vahdu7ZxmXkvgyVcsWKFfJkypSta3HHHHeLXX381xiEcUlq8gwcPDsjUaMIXBz169PBd/y+bkjCjzpSmaMCgzoQJE4zPDpeUFS+fpjDGrmdstGFm1owZM3w3eX3t2rWicuXKIX/yEw633HJL1CYzpaR4ybxBgwZF/HlLKCAChp39NvsMUUTrKwpFoUKFIu7b1UlJ8fLptop/POANPlYfIcYKZpj17ds3av2+JUuWjMpMMp2UEy9N+CuvvCI/09YzN9Ywed1v7gMjj8yyi7QrkUk46ASxmZ6TUVJOvNu3bw975lg04A3bj6NvVLiFCxeKp556ypiu9CDNHTp0kD40Qov20HlKiZcPC7Ek8ba6CkaVfv75Z2PcvA57+06ZMkUOLrDoiCl9QG8ClpqelsWLF4tTp07FbL5HSomXmWO1atUKyOx4w2RvU9z8AFb4xIkT8gWUr4sZ4MEv7tmzpxxVpAts0aJFsn+bShprXaSMeMl4Ro9i/YnL1cDq031miqNfwJKSn/jE9AsrGKGLpxZSRrz4unXq1AkQUqIoVqyYjI8pnpbQSQnx4uuOGzcuQECJpmbNmlEZIk2PWPmaXiElxLtr1y4510AXT6JhlcWhQ4fGbPYZy4yuWrUqqQWc9OIlgdOmTQsQjlfgOy4mgEcz/2hlNm7c6HwFbCrQZCHpxctsfRKmBOM1GjRoIFsGU9zDhVlyLI7HhHJmtnH/unXrRvyho1dJavESr7lz5zpC8SIMv9L3/MsvvxjTECoMeTNyyEqW+v2Zv8Eaucm4tnBSi5eunFjPTY0GBQsWlB36NPmmdKQH17BEExacSd6m++Nfjxkzxni9n0lq8TJbXy9EL0Ml27t3rzEdwaByMurFUqx8P2e6LzC1kQ8ev/zyS+N9/ErSipcpiLly5QooRC/DsCrzABBkevmpplZicTt37hzylyCI++mnnxYHDx5Mc0+/krTi5cVFLzw/gIUMZechXvAQe7iTxTl/wIABvvw41ERSipelmxI1+SYamKwj/bW8dNHtxxfKputCgQnmuFNedfXCISnFO3HixLh8JRErqlevLru9VHpwEVgaiSWlIhGuokaNGrKg/fZ1h5ukE+/p06flwnd6YfkN/FPVvDPhhR15or16Y6tWreR0RVMe+oWkEy8rPcZrpcNYwoeKU6dOlV9gsCid6ZxIYXjaz+5DUomXFV/itb5srMH68iXCrbfeagyPBvi/WHXyzo9zIJJKvEyOjvXn7MnGvffeK7/oteJNIIzfM8oUi7UGkp1q1apJIZjy1cskjXgZ/kwGXzcR8HVJ//79jfnqZZJCvOzI07Rp04ACsYQHE3r4/syUv17F9+Klr3Ly5Mm+7tf1CnzdvHPnTt/4v74XL1a3efPmAYVgyTisz+CX1X18LV6+YGWoM15L0acC+fLlEyNHjpTf13ndAvtavHynlZGVXCzpw/RMyjUj84vjiW/FyzNZuM3PE3C8DF83R7rVVKzxrXjZjKN+/foBGW6JHozweX1xbN+Klw2ub7zxxoAMt0QX+s2nT5+eMLfwavhWvIlecyxVQMDsU2cqg0TjS/F+8803ARlsiS3McDOVQ6LxnXiJMIsV65lriT0dO3aUq6WbyiRR+E68fCLOJnR6xlpiDyOYfKnspe4zX4mXN99HHnlEfnyoZ6wlPrCotJc+n/eVeGfPnm3n6yYQus8effTRqO7oEwm+ES/LITFflwzUM9QSXxgU6tWrlye2J/CNeGfNmpXuXgiW+JE/f34xadIkObfEVFbxwhfiZWd2VntRKx9aEg/zH1auXGksr3jhC/HOmTNHFC5cOCDzLIkFQ9KsWbOELh/lefGy+Ea7du0CMs7iHYYNGybnmcTDdXTjafHylQSfprABiZ5hFm8Rr/ceN54WLzP6u3TpEpBRFu/BoiiJ6D7zrHixusuXL49431tLfOCFOt7TJz0rXvoRmU+qZ5DF27ALZjy7zzwpXqzumjVrxG233RaQORZvkzlzZtkzZCrTWOBJ8fL2aq2u/1DbB2zevNlYrtHGk+Ldtm1b0M1BLN4G69uoUSP5ss3Xx7H8AtmT4rX9uv4GAbNfRqwXr/aceFlERM8Iiz9hRPSDDz4wlnG08JR4uU/r1q0DMsHiX5h7vWXLlpi5Dp4S76ZNm+zkmySD7blOnDhhLO9I8Yx4icgzzzxj19dNMlieAIHRg2Qq90jwjHjp12WdLD3hluTg7rvvFitWrIhaC63whHjZ9aZFixb2w8ok5oEHHhAHDhwwln9G8YR4v/jiC3HnnXcGJNaSfDz77LPG8s8oCRcvu1W2adPGWt0UgM/nx48fb9RBRki4ePmUpEyZMgGJtCQvfMC5fv16oxbCJaHixep26tQpIHGW5If95Vi82qSJcEiYeOm4ZgELJnLoCbMkP7iI+L8YL5M2QiVh4qXm9e3bNyBRltSBxfvwf+lpMukjFBIiXqwuKz2WLVs2IEGW1ILdN1ndPqMTeBIiXqzua6+9FpAQS2pSt27dDG8fEHfxYnV5iLrektrQ+/DSSy9laPusuIsXJ/2NN94ISIAltWFn+5kzZ4bt/8ZdvPv377dzGCxpYB26DRs2hDV9Mq7iJWJDhgwJiLTFomD51HBWn4yreJkWp0fWYnEzdOjQkHsf4ipeHlSwYEFLHClUqJDv2Lp1q1E/buIqXhaItsQXXpD9xIULF+Rfk37cxP2FzWKJFla8Ft9ixWvxLVa8Ft9ixWvxLVa8Ft9ixWvxLVa8Ft9ixWvxLVa8Ft9ixWvxLVa8Ft9ixWvxLRGLl3XGYr18u8ViAvHy+XyGxdu2bVsxcuRIMXr0aIslrmB1GzRoEJ54Waq9Zs2adiFoiydAh02aNBGnTp0KEC6kES/wtSdLNRUoUEBu9mexJAL0V716dem+ujUKRvHC8ePH5Z5pWGKLJRHs3LlTnD17No02FUHFa7F4HStei2+x4rX4Fitei28xivfy5cviypUrzv+DDVRwPJwlfHQYuaMjOpzrL168KE6ePCk3rsvo2q88z/RMlRbS7R5VVGHkS3qDNpxz+vRpsW/fPhlHzjedFwnpPT89iBufnrNrz8GDB2Vems4DzqVs1LP0Z6o80vWhEyzN3CNYGPl9/vx5WbbHjh2Tv1UYzwP9fEWAeLnJW2+9JfLkySPy5s0rpk+f7jyQFXHGjBkjKlasKCpXriw7kfU3QR7QqlUruS4vW3vOnTtXXLp0yQlXUKj023F/nkNXCKuoB8sMRLps2TLx+OOPy0XbcuXKJWEB4y5duogjR44453KP9957TzRs2FDUqVMnDU8++aTcM0y/PxD3Xbt2yWcQL9Lw0UcfBcS/SpUqMr4PP/ywceGMOXPmyP03cufOLXe1J44lS5aUgzz6MkfEkZVjOLdChQpGypcvL+MQbHXFDz/8UPbFm9JYrVo1uT6yLrwdO3aIZs2ayfir/OM3m92wvpx+bwTUtWtXGc4ea6wxpu6F4Bn1IowFRN59910pcsIow+LFi8sw4r9q1SrnnvQcVK1aVYbVr1/fud+ZM2fE8OHDxT333CPD9LiVLl1ajBs3Tp6j7uMmQLxk7Kuvvup0EJMZqhbQbaZ3HgP9wUp0bJ6ih1HY3377rfMgBRHSzwPWcd27d2/AeVQkuus6duyY5nx9AAXxqx0YV69eLROtn+tm7NixAc8BKigbQevn0cf43XffOecgSI4jTkaA1HEKtF69euK6665zrnUP8CB4rB3nE9dQBoDy588vhaOeo6CSUXFN1yjIYyo9lXLBggUBYTzb/fwlS5Y41g3L17JlSycMY6YEyoIhw4YNc8LYS/ro0aMyrGnTps5xwIApw0I+UhFUGGngOP23GCT9OjdUYjZpMVnfkMTLhQhRvylQc9XIB1ZXD6MWMtSs7q3uz4rZhLMPsb7FFdZVjyA1rlu3bk541qxZ5WYdxYoVE+XKlRNFixaVhVi7dm0nDjyvRIkSzjVYhyJFijhLDSFsClM9Q0G8sLTqOsXrr7/uVAy1+qUuXgr1+eefl9uYEoaA2XMOK0M6WZ9W3euJJ54Q586dk6IinPiQnhw5cjjn8Fst48Q5JstLOdA6qOchcpU+YEd2ViQnTQypqntnypRJ5lelSpVk/vFb7QWdLVs2p6JkVLzu8sd60lJjhIKJF4PHCpLqOAaDwTHKWM8XKj99vlyjE7J4dctKRgAZRROKL8VxajTH+U0GY5n1h+mZibiJlPr/iBEjnKWAaFaY0abCSEj79u3F7t27nSZHuROffPKJc3+3eGkCWRYJcQPxVOfqBBMvmakyzSRehFSqVCnnfHaCpNKRX2qF+Jw5czrhuCyE4W7hPv34449y/ogKf+6556RPSryD7aiji5fWYPHixfJeClwU0gOUn7o3lYkyVPchLoiEMqMS0Hog0miJF3AR9uzZE7J4latBazZo0CCRJUsWeZy/rEBKmghXhCxeXUxYFywavyn05cuXy988RO1FwW+aaN2aKkuaOXNmuZH2O++84xQuroOyoEQef5bjgHXFbUG4vAzhwynw2ZRv6hYv4lZ8/vnnsqKZXhrc4kWoymr2799fPlc1b7p43eKkcnFcpZmCI+4qvHPnzs4zARHrrUv37t0dSx8MXbz4h+Q99wEqDtfzfCqAatnY4E89mzAVP/JYGRuETN5GKl7uhyAxOFhfypg449eq664mXqDyMiFHhbVr187RhyIk8VJ4uu9EE0hN5fcLL7wgevToIX/TlA8cONA5jxcT9eZOZCh4jtNkTZkyRfoy999/vzyGWHDsyVieSbOp7tOzZ09ZKCSaDEPoCvY15mWBZ7jFS8ugoDmmsNwZAG7xMpsJK0pBIGQsmsp8Xbx6ISMQJQoFlr558+bOOTTXenik4uWZvIRyD2Dfu/fff1/mNdYOI8F5VDxeKN33mj9/vmPdEBHiiVS8uFDESVl9Xs4XLVrkuIsQingxSPoq+40aNZLGQIVDyOKdOnWqcxwRDB48WNZ8JQyaH/y/CRMmOOchZNWlhfVTPha1HMHhRjRu3Ng5HzcDsZP5+otXv379ZAbiyzFhQx0Hmk4ymGe4xesGa48QVXoVbvHiy1PxcBv4Py9ALI7M72DiRQTu+5J2Kpc6h6ZTD49UvCaoLAjq66+/dsRLOhCQ+17kJxVAnYMrEal4yQf2YVMTybG+aCUctwF4Jj01KgxjiZulwiEk8SIofFJ1HJEiPiyJOoZ4ebgu3hdffFG+pHBvEqfecnlBoDcCq6u/bVLQRBqLpTe3WBR8ucOHD0vhICwqDWE02/hDPMMt3smTJ8uuM5g2bZoseFUQOm7xEg9aAboF+T8vQqoJ08VLq6MKH5TPrqAZxwqpcHxAPTxS8SJO3DTiBnSfTZw4UVb+7du3O24DcaYCuu9Ft5c6hzRu2rQpKm4DVpIXQF4OOcZf1epCKOLFdVQtOtCbcejQISccQhavvj0VGc6b8GOPPeYcw+kn03Txch4FiPCwtup4MPCTEC5NBg67Oo4gsdy0AIQD4icsPfGSAWQ84Otyve7z6enWxYuFJqN0n1z1KOjipXuNVkddN2vWrID7Ysn0vZexRnp4pOIlbvPmzZNxBSo3ZUD6yEPlEtDi0fetDAkgRPrrlUHhAwTCKa8OHTo4ccJwkI9cQ7guKMLwrQlT4uVZVFLS8fLLL8tjVBC9KzEU8eJ/64LHdaTcVTiEJF6O6ztakuEkft26dbJDm2aWt35EgoVT51GD6evDSuvWAgvBmzXQHOjNoNp4g7/qGAmnWcP689JFAarKkJ54EZMOfh+ZotKrp9skXgoAi6SOgy5eKqXy2VUYlZe9x/AnCVOuEugDKhCpeHHbgs11hVGjRjn3Jt/xP7GuGzdulAJTVpe/+JfkO3mhRAdUAO5DmvirtzS6VXaLl2Nr166VFUSdrwgmXlpIXszx21W/OtBBsHDhwjRGJ2Tx8ranjlP79NEnBdZt9uzZznn4sww+DBgwQLoKHMMHojtIXYMPysiWuoa3e45zf0ZwyHRlHUxQgDRlXEOPSHo+LzCiQ3rU88E9SKHESxijjLoAdfHC0qVLZX+tCjdBGnhBdT83GuI1jRjq0ELp8XeDYcDqKhECAq9Ro0bQfOd4rVq1xObNm51rcCEI08VLGZI+3eqCLl73O4wb3BAsvKmXKEC8KJumDT+UDMJ3UeIlYxEehYcL4a4FQLNMhOg4J2Px93Cy2UiOSGIleRHjPHUN96EycG9qGz6cCuOFB1Ex3Mg96ZGg+WbAgnO5JxmluqioKPQU0JtBL4EO6eEeuAKqB0RBfGiyVLqpqEq8ZBoVguOkHYvvHqWjZaE3gudkz55dWifiyPlYbvxQtz8MHHvzzTdlvLh/nz59jOfpUPHJI84nXnpTawI3gpaRlov8J27Ab/KP1pEydl/HfREoeYk7R77zl//TP696eBQM6Kh8pgzUcSobo21KOzxTlRetIM8n/cSHPFPP4T70oaNHk6EEKV4KT0GnPsOsNHuYfWokx+liYr4ClpX+Vf0aHTILa4DFWrNmjfRTaF65H00qb8Hua/CbGK9HWPRAuMPxw7gnbkOvXr1E7969pVUmY/DH9HMpXIY7ebvWodmhiWXijH6+gngSX9wH4oCIVBh5wj1mzJghKye+n34tcD0DBvSw4ErhZtH84YdSWdznK8hX+mrJH9UPbTpPh5dJzied5I3pHB2MANaUFoOeIqwhFZCuSgyT6RqgZeAZCBMDw196KEx5SPrJI/IPi6yHYcCIL64beayHcS/KhdE4ypXn0DvBvXh51M91I8WLshWIlcwGEqaO81sdJ4P1a3S4Xp3LX/7P+eldq4frz1TocdK52r1McC/3NWCKtwpz39N0D9Nz3fcxQbh+vukcN/qzTHlgQqVN52rPC5aXpmemFyc9zP1MPf1uTM/RSSNei8UvWPFafIsVr8W3WPFafIsVr8W3WPFafIsQQvwf39z1QLPfLtsAAAAASUVORK5CYII=";

                }
            }
        }

        /// <summary>
        /// Returns one row per fund and allocation type with units, bid price, cash value, NIV
        /// figures and fund share. AllocationType 0 means all types. FromDate and ToDate, as
        /// dd/MM/yyyy text, limit the transaction window only when both are given. ToDate alone
        /// still caps the bid price date.
        /// </summary>
        public DataTable GetReportFundWiseSummary(DocumentHeaderModelILAS model, int AllocationType, OracleCommand command = null,
          string FromDate = null, string ToDate = null)
        {
            // Must run before the loop below, because each fund's FUND_SHARE is looked up in
            // model.Funds and a fund without a share is dropped.
            model.Funds = DocHeaderUtilityILAS.GetFunds(model, command, false, true);

            // Sums NO_OF_UNITS per group, turning a null sum into 0 through DBSyntax.NVL. It
            // rounds to the project's DECIMALS_UNIT places.
            StringBuilder sbSQLFund = new StringBuilder(@"select FUND_DESC, a.FUND_CODE, a.ALLOCATION_TYPE, d.TYPE_DESC ALLOCATION_TYPE_DESC, round(" + DBSyntax.NVL + "(sum(NO_OF_UNITS),0)," + CalvoVio.ProjectGlobalValues.DECIMALS_UNIT.ToString() + @") NO_OF_UNITS,a.REVERSAL_TAG ");

            sbSQLFund.Append(@" from IL_DOC_ALLOC_DTL_BREAKUP_T a, FUND_SETUP_T b, IL_ALLOC_TRANS_TYPE_T c, IL_ALLOC_TYPE_SETUP_T d  ");

            sbSQLFund.Append(@" WHERE 1 = 1  ");

            // The generated filter clause has "where" replaced by "and" so it can follow the fixed
            // "WHERE 1 = 1" opener.
            sbSQLFund.Append(@" " + DB.GetWhereFromParamWithAlias(model.GetWhereParams, "a").Replace("where", "and") + @" ");

            // Join conditions for the four tables, each matched on ORG_ID plus the fund,
            // transaction type or allocation type code.
            sbSQLFund.Append(@" AND a.ORG_ID = b.ORG_ID  ");
            sbSQLFund.Append(@" and a.FUND_CODE = b.FUND_CODE ");
            sbSQLFund.Append(@" and a.ORG_ID = c.ORG_ID ");
            sbSQLFund.Append(@" and a.TRANSACTION_TYPE = c.TYPE_CODE ");
            sbSQLFund.Append(@" and a.ORG_ID = d.ORG_ID ");
            sbSQLFund.Append(@" and a.ALLOCATION_TYPE = d.TYPE_CODE ");

            // Zero disables the allocation type filter; any other value restricts rows in SQL and
            // again in the loop below.
            if (AllocationType != 0)
                sbSQLFund.Append(@"and a.ALLOCATION_TYPE='" + AllocationType.ToString() + "' ");

            // The filter is applied only when both dates are present. Embedded single quotes are
            // doubled, and both strings are parsed with DateFormats.DD_MM_YYYY against the
            // truncated transaction date.
            if (!string.IsNullOrEmpty(FromDate) && !string.IsNullOrEmpty(ToDate))
                sbSQLFund.Append(@" and trunc(a.TRANSACTION_DATE) between to_date('" + FromDate.Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "') and to_date('" + ToDate.Replace("'", "''") + "','" + DateFormats.DD_MM_YYYY + "')");

            // REVERSAL_TAG is part of the grouping, so one fund and allocation type can come back
            // as several rows; the loop keeps only the first.
            sbSQLFund.Append(@" group by FUND_DESC,a.FUND_CODE, a.ALLOCATION_TYPE, d.TYPE_DESC,a.REVERSAL_TAG ");
            // The same where-parameters used to build the clause are passed with the query.
            DataTable dtFundTemp = DB.ExecuteQuery(sbSQLFund.ToString(), model.GetWhereParams);

            // Output table with untyped columns, except Current_Cash_Value and FUND_SHARE, which
            // are typed as double.
            DataTable dtFund = new DataTable();
            List<string> ddlFund = new List<string>();

            dtFund.TableName = "AllocationFundSummary";
            dtFund.Columns.Add("FUND_CODE");
            dtFund.Columns.Add("FUND_DESC");
            dtFund.Columns.Add("NO_OF_UNITS");
            dtFund.Columns.Add("NO_OF_UNITS_ALLOCATED");
            dtFund.Columns.Add("NO_OF_UNITS_UN_ALLOCATED");
            dtFund.Columns.Add("BID_PRICE");
            dtFund.Columns.Add("BID_PRICE_DATE");
            dtFund.Columns.Add("ALLOCATION_TYPE");
            dtFund.Columns.Add("ALLOCATION_TYPE_DESC");
            dtFund.Columns.Add("CASH_VALUE");
            dtFund.Columns.Add("NIV_ALLOCATED");
            dtFund.Columns.Add("NIV_UN_ALLOCATED");
            dtFund.Columns.Add("BidPriceDate");
            dtFund.Columns.Add("Regular_Units");
            dtFund.Columns.Add("Current_BID_PRICE");
            dtFund.Columns.Add("Current_Cash_Value", typeof(double));
            dtFund.Columns.Add("FUND_SHARE", typeof(double));

            // One service instance supplies both the offer spread and every per-fund cash value.
            DocAllocationService allocSvc = new DocAllocationService();

            // Price factor passed to every cash value call: 1 minus the offer spread, rounded to 2
            // places. A spread of 0.05 gives 0.95.
            double FutureBidPrice = RoundingExtensions.Round(1 - allocSvc.GetOfferSpread(model, null), 2);

            List<string> lstFunds = new List<string>();
            string BidPriceDate = null;

            // Starts from today's date in dd/MM/yyyy. The freeze-period check below may replace it
            // with an earlier date.
            if (string.IsNullOrEmpty(BidPriceDate))
                BidPriceDate = DateTime.Now.ToString("dd/MM/yyyy"); ;

            //If Freezed period is there then Bid Price will be taken as of the last BDD Date 	
            BidPriceDate = DocHeaderUtilityILAS.GetFreezedPeriodDate(model.OrgId, model.BranchId, Convert.ToInt32(model.ApplicationId), BidPriceDate, null);

            // The bid price date is never later than ToDate. A date of 15/06/2024 with ToDate
            // 31/05/2024 becomes 31/05/2024; both are parsed as dd/MM/yyyy.
            if (!string.IsNullOrEmpty(ToDate))
            {
                DateTime toDate = ToDate.ToDateTime("dd/MM/yyyy").Value;
                DateTime bdd = BidPriceDate.ToDateTime("dd/MM/yyyy").Value;

                if (bdd > toDate)
                    BidPriceDate = toDate.ToString("dd/MM/yyyy");
            }

            // Each query row gives at most one output row. Rows are skipped when they are
            // duplicates, outside the chosen type, all zero, or without a fund share.
            foreach (DataRow drTable in dtFundTemp.Rows)
            {
                AllocationDetailFundBreakupDataModel fdm = new AllocationDetailFundBreakupDataModel();
                fdm.FundCode = Convert.ToInt32(drTable["FUND_CODE"].ToString());
                fdm.AllocationType = Convert.ToInt32(drTable["ALLOCATION_TYPE"].ToString());

                // Key of fund code and allocation type, such as fund 12 with type 3 giving "12-3".
                // It is recorded before the cash value call, so a later row with the same key is
                // skipped even if this one is dropped.
                string CheckForFundListed = fdm.FundCode.ToString() + "-" + fdm.AllocationType.ToString();
                if (lstFunds.Contains(CheckForFundListed) == true)
                    continue;

                // Repeats the SQL allocation type filter on the parsed value.
                if (AllocationType != 0 && fdm.AllocationType != AllocationType)
                    continue;

                lstFunds.Add(CheckForFundListed);

                CashValueDataModel cashvaluedatamodel;

                // The cash values come from the service at BidPriceDate and FutureBidPrice, not
                // from the unit sum returned by the query.
                cashvaluedatamodel = allocSvc.GetTotalCashValueForFund(model, FutureBidPrice, fdm.FundCode, null, fdm.AllocationType, BidPriceDate, "false");

                // A fund whose units, cash value and both NIV totals are all zero is left out of
                // the report.
                if (cashvaluedatamodel.TotalNoOfUnits == 0 && cashvaluedatamodel.TotalCashValue == 0 && cashvaluedatamodel.TotalNIVAllocated == 0 && cashvaluedatamodel.TotalNIVUnAllocated == 0)
                    continue;

                // The row is filled here but added to the table only after a non-zero fund share
                // is found.
                DataRow drFund = dtFund.NewRow();
                drFund["FUND_CODE"] = fdm.FundCode;
                drFund["FUND_DESC"] = drTable["FUND_DESC"].ToString();
                drFund["NO_OF_UNITS"] = cashvaluedatamodel.TotalNoOfUnits;
                drFund["NO_OF_UNITS_ALLOCATED"] = cashvaluedatamodel.TotalNoOfUnitsAllocated;
                drFund["NO_OF_UNITS_UN_ALLOCATED"] = cashvaluedatamodel.TotalNoOfUnitsUnAllocated;
                drFund["BID_PRICE"] = cashvaluedatamodel.BidPrice;
                drFund["BID_PRICE_DATE"] = cashvaluedatamodel.LastPriceDate;
                drFund["ALLOCATION_TYPE"] = fdm.AllocationType;
                drFund["ALLOCATION_TYPE_DESC"] = drTable["ALLOCATION_TYPE_DESC"].ToString();
                drFund["CASH_VALUE"] = cashvaluedatamodel.TotalCashValue;
                drFund["NIV_ALLOCATED"] = cashvaluedatamodel.TotalNIVAllocated;
                drFund["NIV_UN_ALLOCATED"] = cashvaluedatamodel.TotalNIVUnAllocated;
                // Reformats LastPriceDate from dd/MM/yyyy to dd-MMM-yyyy, so LastPriceDate must be
                // in the first format.
                drFund["BidPriceDate"] = cashvaluedatamodel.LastPriceDate.ToDateTime("dd/MM/yyyy").Value.ToString("dd-MMM-yyyy");
                // Regular_Units, Current_BID_PRICE and Current_Cash_Value carry the same values as
                // NO_OF_UNITS, BID_PRICE and CASH_VALUE.
                drFund["Regular_Units"] = cashvaluedatamodel.TotalNoOfUnits;
                drFund["Current_BID_PRICE"] = cashvaluedatamodel.BidPrice;
                drFund["Current_Cash_Value"] = cashvaluedatamodel.TotalCashValue;

                double ffundShare = 0;

                // Every entry is checked, so if model.Funds lists a fund code twice, the last
                // matching share wins.
                foreach (IllustrationFundsDataModel illuFunds in model.Funds)
                {
                    if (fdm.FundCode == illuFunds.FundCode)
                        ffundShare = illuFunds.FundShare;
                }

                // A fund missing from model.Funds, or listed with a zero share, is dropped here,
                // even though its cash value was already fetched.
                if (ffundShare == 0) continue;

                drFund["FUND_SHARE"] = ffundShare;
                dtFund.Rows.Add(drFund);
            }

            // The result can be empty but always has every column defined above.
            return dtFund;
        }
    }
}
