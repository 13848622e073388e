[Option]
ICBody = Nx13FM54A
Client = Quaneno
