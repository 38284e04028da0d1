/*
 * Takes a screenshot by rendering Camera.main into a 640-pixel-high texture whose width keeps the
 * screen's aspect ratio, then shows it as a sprite on showImage. Each new capture destroys the
 * texture from the previous one before replacing it. The overload that takes a Camera also encodes
 * the shot as PNG and writes it under persistentDataPath.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PrintScreen : MonoBehaviour
{
    [SerializeField] GameObject showImage;
    Texture2D lastShot;
    public void PrintScreenAndShow() {
        // The aspect-scaled width is formatted with the invariant culture and cut at the decimal
        // point, which truncates it: a 1920x1080 screen gives 640 * 1920 / 1080 = 1137.77..., so
        // the width is 1137.
        int width = int.Parse((640f * Screen.width / Screen.height).ToString(CultureInfo.InvariantCulture).Split('.')[0]);
        // Freeing the previous shot first stops textures from piling up over repeated captures.
        Destroy(lastShot);
        lastShot = CaptureCamera(new Rect(0, 0, width, 640));
        
        //根据贴图创建Sprite
        showImage.GetComponent<Image>().sprite =  Sprite.Create(lastShot, new Rect(0, 0, width, 640), Vector2.zero);
	    // Sizing the RectTransform to the sprite's rect shows the shot at its pixel size before
	    // the 0.8 scale is applied.
	    showImage.GetComponent<RectTransform>().sizeDelta = showImage.GetComponent<Image>().sprite.rect.size;
        showImage.transform.localScale = new Vector3(0.8f, 0.8f, 1);

    }

    // 这个函数要求是产生一张图片到本地
   private Texture2D CaptureCamera(Camera camera ,Rect rect)  
   {  
       //创建一个RenderTexture对象  
       RenderTexture rt = new RenderTexture((int) rect.width, (int) rect.height, 0);  
       //临时设置相关相机的targetTexture为rt, 并手动渲染相关相机  
       camera.targetTexture = rt;  
       camera.Render(); 
       //激活这个rt, 并从中中读取像素。  
       RenderTexture.active = rt;  

       // Same capture as the Camera.main overload, but for a given camera, into an RGB24 texture
       // without alpha, using a RenderTexture with no depth buffer.
       Texture2D screenShot = new Texture2D((int) rect.width, (int) rect.height, TextureFormat.RGB24, false);  
       screenShot.ReadPixels(rect, 0, 0);  // 注：这个时候，它是从RenderTexture.active中读取像素
       screenShot.Apply();  
       //重置相关参数，以使用camera继续在屏幕上显示  
       camera.targetTexture = null;  
       RenderTexture.active = null;  // added to avoid errors
       Destroy(rt);  
       //最后将这些纹理数据，成一个png图片文件  
       byte[] bytes = screenShot.EncodeToPNG();  
       string filename;  
       // The name is built from the local year, month, day, hour, minute and second joined by
       // underscores, with no zero padding.
       string info = DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second;
       filename = Application.persistentDataPath + "/Screenshot/Screenshot" + info + ".png";
       // File.WriteAllBytes does not create directories, so the Screenshot folder under
       // persistentDataPath must already exist.
       File.WriteAllBytes(filename, bytes);  
       Debug.Log(string.Format("截屏了一张照片: {0}", filename));  

       return screenShot;
    }
  
    /// <summary>  
    /// 截取rect范围生成图片（截取全屏）  
    /// </summary>  
    private Texture2D CaptureCamera(Rect rect)  
    {  
        // 创建一个RenderTexture对象  
        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 1);  
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机  
        Camera camera = Camera.main;  
        camera.targetTexture = rt;  
        camera.Render(); 
        // 激活这个rt, 并从中中读取像素。  
        RenderTexture.active = rt;  
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false); 
        // ReadPixels reads from whatever RenderTexture.active is, so the assignment above must
        // come first; Apply then uploads the pixels so the sprite can show them.
        screenShot.ReadPixels(rect, 0, 0);      // 注：这个时候，它是从RenderTexture.active中读取像素  
        screenShot.Apply();  
      
        // 重置相关参数，以使用camera继续在屏幕上显示  
        camera.targetTexture = null;  
        // Clearing active before Destroy(rt) leaves no active render target pointing at the
        // destroyed texture.
        RenderTexture.active = null;      // added to avoid errors  
        Destroy(rt);  
        return screenShot;  
    }  

}
