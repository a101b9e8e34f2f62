// The App scene's printed report: root "Report" with the print camera (rendering into the
// RenderTexture that the preview RawImages show) and the report canvas: the patient's details
// (ReportManager's sixteen Texts), the report date (ReportPrintManager.DateText) and the ten
// Report*Result panels. The root is active from the start, so every panel registers with
// ReportManager in its Start. ReportManager goes on the managers object; ReportPrintManager (made with the
// preview panels) gets the camera and the date Text.
using UnityEngine;
using UnityEngine.UI;
using static HostScenes.SceneKit;

namespace HostScenes
{
    /// <summary>
    /// Builds the "Report" root: the print camera and canvas, plus the report components added to
    /// the managers object or to their own panels.
    /// </summary>
    public static class AppReportScenes
    {
        /// <summary>
        /// Makes n Texts named prefix1 to prefixn in order, for example ("CS", 9) gives CS1 to CS9.
        /// An n of 0 gives an empty array.
        /// </summary>
        static Text[] Texts(GameObject parent, string prefix, int n)
        {
            var a = new Text[n];
            for (int i = 0; i < n; i++) a[i] = Text(parent, prefix + (i + 1));
            return a;
        }

        /// <summary>
        /// This must run after AppPanelsScenes.Build, because the ReportPrintManager is taken from
        /// managers instead of being created here.
        /// </summary>
        public static GameObject Build(GameObject managers, RenderTexture texture)
        {
            GameObject root = Go("Report");
            // The camera renders into the given texture and clears to solid white, so the previews
            // show the report on a white page.
            Camera camera = Add<Camera>(Go("CameraPrint", root), ("targetTexture", texture), ("clearFlags", CameraClearFlags.SolidColor),
                ("backgroundColor", Color.white));
            GameObject canvas = Go("Canvas", root);
            // ScreenSpaceCamera with the print camera as worldCamera makes the report canvas draw
            // through that camera into the texture.
            Add<Canvas>(canvas, ("renderMode", RenderMode.ScreenSpaceCamera), ("worldCamera", camera));
            Text(canvas, "Title", "视功能检查报告");
            // This date Text is not given to ReportManager. It becomes ReportPrintManager.DateText
            // below.
            Text date = AppKit.Field(canvas, "Date", "检查日期");

            GameObject info = Go("PatientInfo", canvas);
            // ReportManager goes on the managers object, while its sixteen labelled Texts are
            // built under PatientInfo on the report canvas.
            Add<ReportManager>(managers,
                ("Name", AppKit.Field(info, "Name", "姓名")), ("Gender", AppKit.Field(info, "Gender", "性别")),
                ("Birthday", AppKit.Field(info, "Birthday", "出生日期")), ("PhoneNumber", AppKit.Field(info, "PhoneNumber", "电话")),
                ("DoctorName", AppKit.Field(info, "DoctorName", "医生")),
                ("RightEyeLuoYan", AppKit.Field(info, "RightEyeLuoYan", "右眼裸眼视力")), ("RightEyeJiuZheng", AppKit.Field(info, "RightEyeJiuZheng", "右眼矫正视力")),
                ("RightEyeQiuJing", AppKit.Field(info, "RightEyeQiuJing", "右眼球镜")), ("RightEyeZhuJing", AppKit.Field(info, "RightEyeZhuJing", "右眼柱镜")),
                ("RightEyeZhouXiang", AppKit.Field(info, "RightEyeZhouXiang", "右眼轴向")),
                ("LeftEyeLuoYan", AppKit.Field(info, "LeftEyeLuoYan", "左眼裸眼视力")), ("LeftEyeJiuZheng", AppKit.Field(info, "LeftEyeJiuZheng", "左眼矫正视力")),
                ("LeftEyeQiuJing", AppKit.Field(info, "LeftEyeQiuJing", "左眼球镜")), ("LeftEyeZhuJing", AppKit.Field(info, "LeftEyeZhuJing", "左眼柱镜")),
                ("LeftEyeZhouXiang", AppKit.Field(info, "LeftEyeZhouXiang", "左眼轴向")),
                ("XunLianCount", AppKit.Field(info, "XunLianCount", "剩余训练次数")));
            ReportPrintManager printManager = managers.GetComponent<ReportPrintManager>();
            Set(printManager, "CameraPrint", camera);
            Set(printManager, "DateText", date);

            GameObject bingZhong = Go("BingZhong", canvas);
            Add<ReportBingZhongResult>(bingZhong, ("RuoShiToggle", Toggle(bingZhong, "RuoShi")), ("XieShiToggle", Toggle(bingZhong, "XieShi")),
                ("ZhunFenZiToggle", Toggle(bingZhong, "ZhunFenZi")), ("JingTiToggle", Toggle(bingZhong, "JingTi")), ("JinShiToggle", Toggle(bingZhong, "JinShi")));

            GameObject duiBi = Go("DuiBi", canvas);
            // Right and Left each get nine Texts, CS1 to CS9, passed as the right and left value
            // arrays.
            Add<ReportDuiBiResult>(duiBi, ("RightCSValues", Texts(Go("Right", duiBi), "CS", 9)), ("LeftCSValues", Texts(Go("Left", duiBi), "CS", 9)));

            GameObject jingXi = Go("JingXi", canvas);
            Add<ReportJingXiResult>(jingXi, ("ResultText", AppKit.Field(jingXi, "Result", "精细")));
            GameObject kongJian = Go("KongJian", canvas);
            Add<ReportKongJianResult>(kongJian, ("ResultText", AppKit.Field(kongJian, "Result", "空间")));

            GameObject liTi = Go("LiTi", canvas);
            Add<ReportLiTiResult>(liTi, ("NearText", AppKit.Field(liTi, "Near", "近立体视")), ("FarText", AppKit.Field(liTi, "Far", "远立体视")));

            GameObject rongHe = Go("RongHe", canvas);
            Add<ReportRongHeResult>(rongHe, ("FarFenKaiText", AppKit.Field(rongHe, "FarFenKai", "远分开")), ("FarFuCouText", AppKit.Field(rongHe, "FarFuCou", "远辐辏")),
                ("NearFenKaiText", AppKit.Field(rongHe, "NearFenKai", "近分开")), ("NearFuCouText", AppKit.Field(rongHe, "NearFuCou", "近辐辏")));

            GameObject seJue = Go("SeJue", canvas);
            GameObject seJuePanel = Go("Panel", seJue);
            // The component sits on SeJue, but its result Text is built inside the Panel child,
            // which is also passed as Panel.
            Add<ReportSeJueResult>(seJue, ("Panel", seJuePanel), ("ResultText", AppKit.Field(seJuePanel, "Result", "色觉")));

            GameObject shiJue = Go("ShiJue", canvas);
            Add<ReportShiJueResult>(shiJue, ("ResultText", AppKit.Field(shiJue, "Result", "视觉")));
            GameObject shouYan = Go("ShouYan", canvas);
            Add<ReportShouYanResult>(shouYan, ("ResultText", AppKit.Field(shouYan, "Result", "手眼协调")));

            GameObject yanWei = Go("YanWei", canvas);
            // YanWei gets three toggles, a right and a left RawImage, and a texture loaded from
            // Resources at "UI/Loading" as LoadingTexture.
            Add<ReportYanWeiResult>(yanWei, ("NoYiZhi", Toggle(yanWei, "NoYiZhi")), ("RightEyeYiZhi", Toggle(yanWei, "RightEyeYiZhi")),
                ("LeftEyeYiZhi", Toggle(yanWei, "LeftEyeYiZhi")),
                ("RightRawImage", Add<RawImage>(Go("RightImage", yanWei))), ("LeftRawImage", Add<RawImage>(Go("LeftImage", yanWei))),
                ("LoadingTexture", Resources.Load<Texture2D>("UI/Loading")));
            return root;
        }
    }
}
