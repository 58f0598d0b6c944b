// Stands in for the application's server (see README): a small working replacement on loopback.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Server;

// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
// The paths below are those of 001_Zenrovik/Resources/Settings/IUrl.json (IUrl field in each comment).
var store = new Store(Path.Combine(AppContext.BaseDirectory, "data"));
var routes = new Routes(store);
WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.Configure<FormOptions>(o => o.ValueLengthLimit = 64 << 20);  // renders come as base64 form fields
WebApplication app = builder.Build();
app.Lifetime.ApplicationStopped.Register(() => Directory.Delete(store.Root, true));
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(store.Files),
    RequestPath = "/files",
    ServeUnknownFileTypes = true,
    DefaultContentType = "application/octet-stream"
});
Console.WriteLine("Working data: " + store.Root);

Api("/api/ping", Sign.Required, routes.Ping);                                   // url
Api("/api/version", Sign.Required, routes.Version);                             // NewPCUrl
Api("/api/ad", Sign.Required, routes.Ads);                                      // advertisingSpace
Api("/api/login", Sign.Required, routes.Login);                                 // login
Api("/api/register", Sign.Required, routes.Register);                           // regin
Api("/api/logout", Sign.Required, routes.Logout);                               // logout
Api("/api/token_exam", Sign.Required, routes.TokenExam);                        // tokenExam
Api("/api/category", Sign.Required, routes.Categories);                         // shangPinFenLei
Api("/api/brand_type", Sign.Required, routes.BrandTypes);                       // brandType
Api("/api/room_type", Sign.None, a => routes.RoomList(a, "types"));             // roomType
Api("/api/room_style", Sign.None, a => routes.RoomList(a, "styles"));           // roomStyle
Api("/api/templet_house", Sign.Required, routes.Templets);                      // templetHouse
Api("/api/templet_house/search", Sign.Required, routes.SearchTemplets);         // search_TempletHouse
Api("/api/goods_by_cate", Sign.IfSent, routes.GoodsByCate);                     // goods_by_cate
Api("/api/goods_info", Sign.Required, routes.GoodsInfo);                        // goods_info
Api("/api/getguid", Sign.Required, routes.GetGuid);                             // getguid
Api("/api/brand_goods", Sign.Required, routes.BrandGoods);                      // brandGoods
Api("/api/brand_hall", Sign.Required, routes.BrandHall);                        // pingpaiguan
Api("/api/model_package", Sign.Required, routes.ModelPackage);                  // modelPackageList
Api("/api/my_collection", Sign.Required, a => routes.UserGoods(a, "collections")); // myCollection
Api("/api/use_record", Sign.Required, a => routes.UserGoods(a, "records"));     // shiyongjilu
Api("/api/user_model", Sign.Required, routes.UserModels);                       // userModel
Api("/api/plans", Sign.Required, routes.MyPlans);                               // saveHuxingJson
Api("/api/add_collection", Sign.Required, routes.AddCollection);                // addMyCollection
Api("/api/material_type", Sign.Required, routes.MaterialTypes);                 // material_Type
Api("/api/material_class", Sign.Required, routes.MaterialClass);                // material_Class
Api("/api/yigui_material", Sign.IfSent, routes.CabinetMaterials);               // yigui_material
Api("/api/service", Sign.Required, a => routes.SavePlan(a, false));             // service
Api("/api/service/edit", Sign.Required, a => routes.SavePlan(a, true));         // editService
Api("/api/order_detail", Sign.Required, routes.PlanDetail);                     // backHuxingOrderDeatail
Api("/api/render_image", Sign.Required, routes.SaveRender);                     // renderImage
Api("/api/order_images", Sign.Required, routes.RenderList);                     // orderImageList
Api("/api/del_image", Sign.Required, routes.DeleteRender);                      // delImage
Api("/api/feedback", Sign.None, routes.Feedback);                               // makeComplaints
Html("/panorama", routes.PanoramaPage);                                         // panoramaImg
Html("/goods", routes.GoodsPage);                                               // commodityDetails

// Object storage (Aliyun OSS stand-in): objects under the working folder.
app.MapPut("/oss/{bucket}/{**key}", async (HttpContext c, string bucket, string key) =>
{
    string path = OssPath(bucket, key);
    if (path == null)
    {
        return Results.BadRequest();
    }
    Directory.CreateDirectory(Path.GetDirectoryName(path));
    using (var ms = new MemoryStream())
    {
        await c.Request.Body.CopyToAsync(ms);
        await File.WriteAllBytesAsync(path, ms.ToArray());
        c.Response.Headers["ETag"] = "\"" + Convert.ToHexString(MD5.HashData(ms.ToArray())) + "\"";
    }
    return Results.Ok();
});
app.MapGet("/oss/{bucket}/{**key}", (string bucket, string key) =>
{
    string path = OssPath(bucket, key);
    return path != null && File.Exists(path) ? Results.Bytes(File.ReadAllBytes(path), "application/octet-stream") : Results.NotFound();
});

app.Run();

/// <summary>Maps one API path for GET and POST; checks the signing headers, then answers under the store's lock.</summary>
void Api(string path, Sign sign, Func<Args, JsonObject> handler)
{
    app.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext c) =>
    {
        IFormCollection form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
        var a = new Args(c.Request, form);
        JsonObject reply;
        int status = 200;
        if (!SignOk(a, sign))
        {
            reply = Routes.Fail(401, "签名错误");
            status = 401;
        }
        else
        {
            lock (store.Gate)
            {
                reply = handler(a);
            }
        }
        return Results.Text(Store.Json(reply), "application/json; charset=utf-8", Encoding.UTF8, status);
    });
}

/// <summary>Maps a page the client opens in the browser.</summary>
void Html(string path, Func<Args, string> handler)
{
    app.MapGet(path, (HttpContext c) =>
    {
        string page;
        lock (store.Gate)
        {
            page = handler(new Args(c.Request, null));
        }
        return page == null ? Results.NotFound() : Results.Text(page, "text/html; charset=utf-8");
    });
}

/// <summary>
/// The headers as CommonUtils.SendHead makes them: time (Unix seconds), appkey, and
/// sign = lowercase hex MD5(time + appSecret + appKey). Requests from the client's plain WWW
/// calls carry none; their routes accept a missing set (Sign.IfSent) or need none (Sign.None).
/// </summary>
bool SignOk(Args a, Sign sign)
{
    string time = a.Header("time");
    string key = a.Header("appkey");
    string given = a.Header("sign");
    if (sign == Sign.None || (sign == Sign.IfSent && time == "" && key == "" && given == ""))
    {
        return true;
    }
    string appKey = store.App["appKey"].ToString();
    string secret = store.App["appSecret"].ToString();
    if (key != appKey || !long.TryParse(time, out long t)
        || Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - t) > (int)store.App["signWindowSeconds"])
    {
        return false;
    }
    string want = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(time + secret + appKey))).ToLowerInvariant();
    return given == want;
}

/// <summary>The file of an object, or null when the key climbs out of the store.</summary>
string OssPath(string bucket, string key)
{
    string root = Path.GetFullPath(store.Oss);
    string path = Path.GetFullPath(Path.Combine(root, bucket, key));
    return path.StartsWith(root + Path.DirectorySeparatorChar) ? path : null;
}

namespace Server
{
    /// <summary>How a route treats the signing headers.</summary>
    internal enum Sign
    {
        Required,
        IfSent,
        None
    }
}
