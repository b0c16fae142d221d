// 生成済みページ (ScanPage / ReportPage / LicensePage) が使う名前
global using JSubject = Jet.Pages.H;
global using JParagraph = Jet.Pages.P;
