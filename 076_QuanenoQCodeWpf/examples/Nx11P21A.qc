[Option]
ICBody = Nx11P21A
Client = Quaneno
