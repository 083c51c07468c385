/*
 * Draws one check onto a Graphics surface from a template, a check entry and an optional account.
 * Render scales an 850 by 1100 layout grid to the target bounds, optionally outlines the check
 * area for plain-paper printing, then passes each visible field to DrawField. GetFieldText
 * supplies each field's content: text to draw in a font, or an image path handed to DrawImage.
 * BuildMicrLine fills in the MICR pattern.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public sealed class CheckRenderService
    {
        public void Render(Graphics graphics, Rectangle bounds, CheckEntry check, CheckingAccount? account, CheckTemplate template, bool plainPaper)
        {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Template coordinates use this fixed grid; with bounds 425 by 550 both scales are
            // 0.5, so a field at X 150 draws 75 units right of bounds.Left.
            float scaleX = bounds.Width / 850f;
            float scaleY = bounds.Height / 1100f;

            // The guide needs both plain-paper mode and the template's flag; its vertical position
            // comes from the stock position.
            if (plainPaper && template.DrawPlainPaperGuide)
            {
                using (Pen pen = new Pen(Color.Silver, 1))
                using (Font labelFont = new Font("Arial", 7))
                {
                    RectangleF checkArea = new RectangleF(bounds.Left + 20 * scaleX, bounds.Top + GetGuideVerticalOffset(template) * scaleY, 780 * scaleX, 285 * scaleY);
                    graphics.DrawRectangle(pen, checkArea.X, checkArea.Y, checkArea.Width, checkArea.Height);
                    // Label offsets are added in device units without scaling, unlike the
                    // rectangle itself.
                    graphics.DrawString("MICR band", labelFont, Brushes.Gray, checkArea.Left + 10, checkArea.Top + 74);
                    graphics.DrawString("Check title block", labelFont, Brushes.Gray, checkArea.Right - 80, checkArea.Top + 112);
                }
            }

            // Fields draw in list order, so a later field paints over an earlier one where they
            // overlap.
            foreach (TemplateField field in template.Fields.Where(f => f.Visible))
            {
                DrawField(graphics, bounds, check, account, template, field, scaleX, scaleY);
            }
        }

        public string BuildMicrLine(CheckEntry check, CheckingAccount account, CheckTemplate template)
        {
            // A blank pattern falls back to the built-in default; with no account, the routing and
            // account placeholders become empty. Check 1001 turns "C<<CHECKNO>>C" into "C1001C".
            string pattern = string.IsNullOrWhiteSpace(template.MicrPattern)
                ? "C<<CHECKNO>>C T<<ROUTING>>T A<<ACCOUNT>>A"
                : template.MicrPattern;

            return pattern
                .Replace("<<ROUTING>>", account?.RoutingNumber ?? string.Empty)
                .Replace("<<ACCOUNT>>", account?.AccountNumber ?? string.Empty)
                .Replace("<<CHECKNO>>", check.CheckNumber.ToString(CultureInfo.InvariantCulture));
        }

        private void DrawField(Graphics graphics, Rectangle bounds, CheckEntry check, CheckingAccount? account, CheckTemplate template, TemplateField field, float scaleX, float scaleY)
        {
            RectangleF target = new RectangleF(bounds.Left + field.X * scaleX, bounds.Top + field.Y * scaleY, field.Width * scaleX, field.Height * scaleY);
            string text = GetFieldText(check, account, template, field.Kind);
            StringAlignment alignment = GetAlignment(field.Align);

            if (field.DrawBorder)
            {
                graphics.DrawRectangle(Pens.SteelBlue, target.X, target.Y, target.Width, target.Height);
            }

            // For these kinds the field text is an image path, so the text drawing below is
            // skipped.
            if (string.Equals(field.Kind, CheckFieldContentKinds.Signature, StringComparison.OrdinalIgnoreCase)
                || string.Equals(field.Kind, CheckFieldContentKinds.Logo, StringComparison.OrdinalIgnoreCase))
            {
                DrawImage(graphics, target, text);
                return;
            }

            // The template's MICR font and size override the field's own only for the MICR field
            // and only when set; other fields keep their own font.
            string fontName = string.Equals(field.Kind, CheckFieldContentKinds.Micr, StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrWhiteSpace(template.MicrFontName)
                ? template.MicrFontName!
                : field.FontName;

            float fontSize = string.Equals(field.Kind, CheckFieldContentKinds.Micr, StringComparison.OrdinalIgnoreCase) && template.MicrFontSize > 0
                ? template.MicrFontSize
                : field.FontSize;

            // A blank font name falls back to Arial, and sizes below 7 points are raised to 7, so
            // a FontSize of 5 draws at 7.
            using (Font font = new Font(string.IsNullOrWhiteSpace(fontName) ? "Arial" : fontName!, Math.Max(fontSize, 7f)))
            using (SolidBrush brush = new SolidBrush(Color.Black))
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = alignment;
                graphics.DrawString(text, font, brush, target, format);
            }
        }

        private static StringAlignment GetAlignment(string? align)
        {
            // Matching ignores case and surrounding spaces: "right" maps to Far, "center" to
            // Center, and null or any other value to Near.
            string normalized = (align ?? string.Empty).Trim().ToLowerInvariant();
            switch (normalized)
            {
                case "center":
                    return StringAlignment.Center;
                case "right":
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Near;
            }
        }

        private string GetFieldText(CheckEntry check, CheckingAccount? account, CheckTemplate template, string? kind)
        {
            // The kind is trimmed and matched against the CheckFieldContentKinds constants; an
            // unknown or null kind yields empty text.
            switch ((kind ?? string.Empty).Trim())
            {
                case CheckFieldContentKinds.Date:
                    return check.IssueDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                case CheckFieldContentKinds.Payee:
                    return check.PayeeName;
                case CheckFieldContentKinds.Amount:
                    // US formatting is applied regardless of the system culture, so 1234.5 prints
                    // as "$1,234.50".
                    return check.AmountNumeric.ToString("$#,##0.00", CultureInfo.GetCultureInfo("en-US"));
                case CheckFieldContentKinds.AmountWords:
                    return check.AmountInWords;
                case CheckFieldContentKinds.Memo:
                    return check.Memo;
                case CheckFieldContentKinds.CheckNumber:
                    return check.CheckNumber.ToString(CultureInfo.InvariantCulture);
                case CheckFieldContentKinds.Micr:
                    return BuildMicrLine(check, account, template);
                case CheckFieldContentKinds.Signature:
                    // A template override path wins over the account default; with neither, the
                    // empty path makes DrawImage draw a placeholder box.
                    return string.IsNullOrWhiteSpace(template.SignatureImagePathOverride)
                        ? (account?.DefaultSignatureImagePath ?? string.Empty)
                        : template.SignatureImagePathOverride!;
                case CheckFieldContentKinds.Logo:
                    return string.IsNullOrWhiteSpace(template.LogoImagePathOverride)
                        ? (account?.DefaultLogoImagePath ?? string.Empty)
                        : template.LogoImagePathOverride!;
                default:
                    return string.Empty;
            }
        }

        private static void DrawImage(Graphics graphics, RectangleF target, string? path)
        {
            // A blank or missing path draws a light gray outline in place of the image.
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                using (Pen pen = new Pen(Color.LightGray))
                {
                    graphics.DrawRectangle(pen, target.X, target.Y, target.Width, target.Height);
                }

                return;
            }

            // The image is stretched to fill the field box, and disposing it releases the lock
            // that Image.FromFile holds on the file.
            using (Image image = Image.FromFile(path))
            {
                graphics.DrawImage(image, target);
            }
        }

        private static float GetGuideVerticalOffset(CheckTemplate template)
        {
            // Each offset is 20 units above the matching built-in template's top offset (40, 365,
            // 690), so the guide frames those fields; an unknown position uses the top one.
            string normalized = (template.StockPosition ?? string.Empty).Trim().ToLowerInvariant();
            switch (normalized)
            {
                case "middle":
                    return 345;
                case "bottom":
                    return 670;
                default:
                    return 20;
            }
        }
    }
}
