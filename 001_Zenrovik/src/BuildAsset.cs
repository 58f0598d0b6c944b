/*
 * Exports a quotation list to an .xlsx file with EPPlus. Callers fill the static lists excelIDs
 * and excelNames in step, and put a quantity for each ID in countDic, before they call
 * ExportXlsxFile. It asks for a save path, writes fixed header rows 1 to 6, and then XunHuanAdd
 * writes one row per ID from row 7 down. CleanAll empties all three collections between exports.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using SFB;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class BuildAsset :MonoBehaviour
{
    #region 导出为Excel
    /// <summary>
    /// Entry i of this list and of excelNames describe the same row, and each ID must also be a key
    /// in countDic.
    /// </summary>
    public static List<string> excelIDs = new List<string>();
    public static List<string> excelNames = new List<string>();
    /// <summary>
    /// Maps an ID to the count written in quantity column J. An ID missing here makes the export
    /// throw KeyNotFoundException while the rows are written.
    /// </summary>
    public static Dictionary<string, int> countDic = new Dictionary<string, int>();


    public static void CleanAll()
    {
        excelIDs.Clear();
        excelNames.Clear();        
        countDic.Clear();
    }

    public static void ExportXlsxFile()
    {
        //建立文件路径
        var extensions = new[]
        {
            new ExtensionFilter("", "xlsx"),
        };
        var path = StandaloneFileBrowser.SaveFilePanel("保存Excel", "", "", extensions);
        // A null or empty path means the dialog was cancelled, so nothing is written.
        if (string.IsNullOrEmpty(path)) return;
        //打开文件，调用EpPlus生成Excel表格

        FileInfo fi = new FileInfo(path);
        // An existing file is deleted first so that the package starts from an empty workbook
        // instead of loading the old one, where adding another sheet1 would clash.
        if (fi.Exists)
        {
            fi.Delete();
            // A new FileInfo is built so that the object no longer carries the state of the
            // deleted file.
            fi = new FileInfo(path);
        }
        using (ExcelPackage package = new ExcelPackage(fi))
        {
            ExcelWorksheet worksheet = package.Workbook.Worksheets.Add("sheet1");
            #region title
            worksheet.Cells[1, 1].Value = "LOGO";
            worksheet.Cells[1, 2].Value = "报价清单";
            // The title text spans columns 2 to 11 of row 1 as one merged cell.
            worksheet.Cells[1, 2, 1, 11].Merge = true;
            
            worksheet.Cells[2, 1].Value = "客户名称";
            worksheet.Cells[2, 2].Value = "1";

            worksheet.Cells[2, 3].Value = "制表日期";
            worksheet.Cells[2, 4].Value = "1";

            worksheet.Cells[2, 5].Value = "备注";
            worksheet.Cells[2, 6].Value = "1";

            worksheet.Cells[3, 1].Value = "联系方式";
            worksheet.Cells[3, 2].Value = "1";

            worksheet.Cells[3, 3].Value = "安装日期";
            worksheet.Cells[3, 4].Value = "1";
            worksheet.Cells[3, 5].Value = "金额总计";
            worksheet.Cells[3, 6].Value = "1";

            worksheet.Cells[4, 1].Value = "家庭地址";
            worksheet.Cells[4, 2].Value = "1";
            worksheet.Cells[4, 3].Value = "门店地址";
            worksheet.Cells[4, 4].Value = "1";
            worksheet.Cells[4, 5].Value = "金额总计";
            worksheet.Cells[4, 6].Value = "1";

            worksheet.Cells[5, 1].Value = "面积";

            // Row 6 holds the 13 column headings, A to M, that the data rows from XunHuanAdd line
            // up with.
            worksheet.Cells[6, 1].Value = "序号";
            worksheet.Column(1).Width = 10;
            worksheet.Cells[6, 2].Value = "类型";
            worksheet.Column(2).Width = 10;
            worksheet.Cells[6, 3].Value = "图示";
            worksheet.Column(3).Width = 10;

            worksheet.Cells[6, 4].Value = "名称";
            worksheet.Column(4).Width = 25;

            worksheet.Cells[6, 5].Value = "品牌";
            worksheet.Column(5).Width = 10;
            worksheet.Cells[6, 6].Value = "型号";
            worksheet.Column(6).Width = 10;

            worksheet.Cells[6, 7].Value = "规格（mm）";
            worksheet.Column(7).Width = 20;

            worksheet.Cells[6, 8].Value = "用量";
            worksheet.Column(8).Width = 10;
            worksheet.Cells[6, 9].Value = "损耗系数";
            worksheet.Column(9).Width = 10;
            worksheet.Cells[6, 10].Value = "数量";
            worksheet.Column(10).Width = 10;
            worksheet.Cells[6, 11].Value = "单价";
            worksheet.Column(11).Width = 10;

            worksheet.Cells[6, 12].Value = "折扣";

            worksheet.Column(12).Width = 10;

            worksheet.Cells[6, 13].Value = "小计";
            worksheet.Column(13).Width = 10;
            #endregion

            XunHuanAdd(new ExcelInfo(excelIDs, excelNames), worksheet);
            package.Save();

            if (path.Length > 0)
            {
                CommonUtils.SetTips(true,"导出成功");
            }
        }
    }

    /// <summary>
    /// Writes entry i to row i+7, so three IDs land in rows 7, 8 and 9, directly under the heading
    /// row. Column A takes the ID, column D the name and column J the count from countDic, and the
    /// other cells get fixed values. excelName needs at least as many items as excelID, or the
    /// indexing throws.
    /// </summary>
    static void XunHuanAdd(ExcelInfo excelInfo, ExcelWorksheet worksheet)
    {
        int tempIndex = 7;
        for (int i = 0; i < excelInfo.excelID.Count; i ++)
        {
            tempIndex = i + 7;
            worksheet.Cells["A" + tempIndex].Value = excelInfo.excelID[i];
            worksheet.Cells["B" + tempIndex].Value =1;
            worksheet.Cells["C" + tempIndex].Value ="材质";
            worksheet.Cells["D" + tempIndex].Value = excelInfo.excelName[i];
            worksheet.Cells["E" + tempIndex].Value = 1;
            worksheet.Cells["F" + tempIndex].Value = 1;
            worksheet.Cells["G" + tempIndex].Value = 1;
            worksheet.Cells["H" + tempIndex].Value = 1;
            worksheet.Cells["I" + tempIndex].Value = 1;
            worksheet.Cells["J" + tempIndex].Value = countDic[excelInfo.excelID[i]];
            worksheet.Cells["K" + tempIndex].Value = 1;
            worksheet.Cells["L" + tempIndex].Value = 1;
            worksheet.Cells["M" + tempIndex].Value = 1;
        }
    }
    #endregion

}

/// <summary>
/// Holds the two lists by reference, so it works on the same list objects as the static fields of
/// BuildAsset, not on copies.
/// </summary>
public class ExcelInfo : MonoBehaviour
{
    public List<string> excelID = new List<string>();
    public List<string> excelName = new List<string>();
    public ExcelInfo(List<string> id, List<string> name)
    {
        this.excelID = id;
        this.excelName = name;
    }
}
